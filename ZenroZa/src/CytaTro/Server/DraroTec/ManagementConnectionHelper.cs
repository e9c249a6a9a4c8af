/*
 * Builds DraroTec requests for one management module, sends each through a new FendaTor, and
 * relays that FendaTor's events to the caller with the helper as sender. Endpoint and destination
 * settings come from the RoyalConnection when one is given, and otherwise from values set on the
 * helper's own properties. Execute builds the request through CreateRequestObject, resolves host
 * tokens, subscribes the helper's handlers and sends. When a response reports a connection error
 * and more semicolon-separated hosts remain, Default_ResponseRetrieved unhooks and calls Execute
 * again with the next host index instead of raising ResponseRetrieved. Calls sent with
 * trackRunningServerCall raise a shared counter that callers lower through TrackServerResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CytaTro.UpdateHandling;
using TaltaBex;

namespace CytaTro.Server.DraroTec
{
    public class ManagementConnectionHelper : IDisposable
    {
        /// <summary>
        /// Shared by every instance; RequestUserName falls back to it when no per-instance name was
        /// given.
        /// </summary>
        public static string StaticRequestUserName { get => s_staticRequestUserName; set => s_staticRequestUserName = value; }
        /// <summary>
        /// Encrypts passwords for remote requests in CreateRequestObject; it starts as a new
        /// RoyalSecurityInterface, and replacing it affects every instance.
        /// </summary>
        public static IRoyalSecurityInterface SecurityInterface { get => s_securityInterface; set => s_securityInterface = value; }
        public string ModuleID { get => _moduleID; private set => _moduleID = value; }
        public RoyalConnection Connection { get => _connection; private set => _connection = value; }
        public CredentialInfo DestinationCredentials { get => _destinationCredentials; private set => _destinationCredentials = value; }

        public RoyalManagementEndpoint ManagementEndpoint
        {
            // With a connection, any value set here is ignored: the endpoint ID read from the
            // connection is looked up in its store, and Guid.Empty or an object that is not a
            // RoyalManagementEndpoint gives null. Without a connection, the set value is returned.
            get => Connection != null ? Connection.TemporaryGet(() => ManagementEndpointID) is var id && id != Guid.Empty ? Connection.Store.GetObjectByID(id, ObjectScopes.Store) as RoyalManagementEndpoint : null : _managementEndpoint;
            set => _managementEndpoint = value;
        }

        public Guid EndpointID
        {
            // The Endpoint* properties share one rule: a resolved ManagementEndpoint wins, and the
            // backing field matters only when it is null. Every read evaluates ManagementEndpoint
            // again, so with a connection each read repeats the store lookup.
            get => ManagementEndpoint != null ? ManagementEndpoint.ID : _endpointId;
            set => _endpointId = value;
        }

        public string EndpointHost
        {
            get => ManagementEndpoint != null ? ManagementEndpoint.DraroTecHost : _endpointHost;
            set => _endpointHost = value;
        }

        public int EndpointPort
        {
            get => ManagementEndpoint is var me && me != null ? me.DraroTecPort : _endpointPort;
            set => _endpointPort = value;
        }

        public FendaTorHostingProtocol EndpointProtocol
        {
            // The endpoint stores the protocol in a different type, so it is cast to the FendaTor
            // enum here.
            get => ManagementEndpoint != null ? (FendaTorHostingProtocol)ManagementEndpoint.DraroTecProtocol : _endpointProtocol;
            set => _endpointProtocol = value;
        }

        public string EndpointUsername
        {
            get => ManagementEndpoint != null ? ManagementEndpoint.EffectiveUsername : _endpointUsername;
            set => _endpointUsername = value;
        }

        public string EndpointPassword
        {
            get => ManagementEndpoint != null ? ManagementEndpoint.EffectivePassword : _endpointPassword;
            set => _endpointPassword = value;
        }

        public string DestinationHost
        {
            // With a connection, the connection URI replaces any value set here.
            get => Connection != null ? Connection.TemporaryGet(() => ConnectionUri) : _destinationHost;
            set => _destinationHost = value;
        }

        /// <summary>
        /// Order of precedence: the instance name, then the static name, then an empty string, so
        /// the result is never null.
        /// </summary>
        public string RequestUserName { get => !string.IsNullOrEmpty(_requestUserName) ? _requestUserName : !string.IsNullOrEmpty(StaticRequestUserName) ? StaticRequestUserName : string.Empty; set => _requestUserName = value; }

        /// <summary>
        /// All four events are raised with the helper as sender. RequestSent and ResponseRetrieved
        /// are forwarded from the FendaTor, FailoverTriggered fires before a retry, and
        /// ExecuteLocally must have a handler before Execute is called with executeLocally.
        /// </summary>
        public event EventHandler<DraroTecEventArgs> RequestSent;
        public event EventHandler<DraroTecEventArgs> FailoverTriggered;
        public event EventHandler<DraroTecEventArgs> ResponseRetrieved;
        public event EventHandler<DraroTecEventArgs> ExecuteLocally;

        /// <summary>
        /// With a connection, endpoint and destination data are read from it on each access rather
        /// than stored.
        /// </summary>
        public ManagementConnectionHelper(string moduleId, RoyalConnection connection, CredentialInfo effectiveDestinationCredentials, UpdateManager updateManager = null, string requestUserName = "")
        {
            Connection = connection;
            _updateManager = updateManager;
            RequestUserName = requestUserName;
            DestinationCredentials = effectiveDestinationCredentials;
            ModuleID = moduleId;
        }

        /// <summary>
        /// Without a connection, callers must set ManagementEndpoint or the Endpoint* and
        /// DestinationHost values before Execute; otherwise HostingConfig falls back to Local mode.
        /// </summary>
        public ManagementConnectionHelper(string moduleId, CredentialInfo effectiveDestinationCredentials, UpdateManager updateManager = null, string requestUserName = "")
        {
            ModuleID = moduleId;
            _updateManager = updateManager;
            RequestUserName = requestUserName;
            DestinationCredentials = effectiveDestinationCredentials;
        }

        #region Private Methods
        #region Backend Properties

        /// <summary>
        /// Each access creates a new FendaTor with a freshly computed HostingConfig; Execute reads
        /// it once and keeps that instance for subscribing and sending.
        /// </summary>
        private FendaTor DraroTec => new FendaTor(HostingConfig, string.Empty);


        /// <summary>
        /// With a connection, a non-empty endpoint ID that resolves gives SelfHosted with that
        /// endpoint's protocol and ID, an ID that does not resolve throws, and an empty ID gives
        /// Local. Without a connection, an endpoint object or a non-empty host gives SelfHosted,
        /// with an empty object ID when EndpointID is Guid.Empty; otherwise the mode is Local.
        /// </summary>
        private DraroTecHostingConfig HostingConfig => Connection != null ? Connection.ManagementEndpointID != Guid.Empty ? Connection.Store.GetObjectByID(Connection.ManagementEndpointID, ObjectScopes.Store) is RoyalManagementEndpoint mep ? new DraroTecHostingConfig { ServiceHostingMode = FendaTorHostingMode.SelfHosted, Protocol = (FendaTorHostingProtocol)mep.DraroTecProtocol, DraroTecObjectID = Connection.ManagementEndpointID.ToString() } : throw new Exception("You must assign a management endpoint to the connection before calling this method!") : new DraroTecHostingConfig { ServiceHostingMode = FendaTorHostingMode.Local } : ManagementEndpoint != null || !string.IsNullOrEmpty(EndpointHost) ? new DraroTecHostingConfig { ServiceHostingMode = FendaTorHostingMode.SelfHosted, Protocol = EndpointProtocol, DraroTecObjectID = (EndpointID == Guid.Empty ? string.Empty : EndpointID.ToString()) } : new DraroTecHostingConfig { ServiceHostingMode = FendaTorHostingMode.Local };

        #endregion

        /// <summary>
        /// GatewayHostname and FailoverHosts both start as EndpointHost, so a semicolon-separated
        /// host value doubles as the failover list, and CreateRequestObject picks one entry from
        /// it. Passwords are left unset here. Contract version 2 is the client version also used by
        /// IsOlderContractVersion and the log text.
        /// </summary>
        private DraroTecRequest DefaultRequestObject => new DraroTecRequest
        {
            GatewayHostname = EndpointHost,
            FailoverHosts = EndpointHost,
            GatewayPort = EndpointPort,
            GatewayUsername = EndpointUsername,
            DestinationHostnames = DestinationHost,
            DestinationUsername = _destCredUserName,
            ContractVersion = 2,
            RequestUsername = RequestUserName,
            ManagementModuleID = ModuleID,
            RequestCommand = string.Empty,
            RequestArguments = new SerializableDictionary<string, string>(),
            RequestMaxRecords = 0,
            RequestRecordOffset = 0
        };

        /// <summary>
        /// Both credential helpers give an empty string when no credentials were passed.
        /// </summary>
        private string _destCredUserName => DestinationCredentials != null ? DestinationCredentials.Username : string.Empty;
        private string _destCredPassword => DestinationCredentials != null ? DestinationCredentials.Password : string.Empty;
        /// <summary>
        /// Guards increments and decrements of DraroTecCallCount, which may come from different
        /// threads.
        /// </summary>
        private readonly object _callRegistry = new object();
        private readonly UpdateManager _updateManager;
        /// <summary>
        /// Rises in Execute only for tracked calls and falls only in TrackServerResponse; nothing
        /// lowers it when a response arrives. GetOpenCalls and AreServerCallsRunning read it
        /// without the lock.
        /// </summary>
        private int DraroTecCallCount;
        private static string s_staticRequestUserName;
        private static IRoyalSecurityInterface s_securityInterface = new RoyalSecurityInterface();
        private string _moduleID;
        private RoyalConnection _connection;
        private CredentialInfo _destinationCredentials;
        private RoyalManagementEndpoint _managementEndpoint;
        private Guid _endpointId = Guid.Empty;
        private string _endpointHost = string.Empty;
        private int _endpointPort;
        private FendaTorHostingProtocol _endpointProtocol;
        private string _endpointUsername;
        private string _endpointPassword;
        private string _destinationHost;
        private string _requestUserName = string.Empty;
        /// <summary>
        /// Both dereference Connection directly, so they are only read behind a Connection != null
        /// check.
        /// </summary>
        private Guid ManagementEndpointID => Connection.ManagementEndpointID;
        private string ConnectionUri => Connection.URI;

        /// <summary>
        /// Starts from the default template, selects the gateway for this attempt, sets passwords
        /// according to the execution mode, then copies in the caller's command and paging values.
        /// </summary>
        private DraroTecRequest CreateRequestObject(string command, SerializableDictionary<string, string> arguments, long maxRecords, long recordOffset, bool encryptPassword, int failoverHostIndex = 0)
        {
            DraroTecRequest ret = DefaultRequestObject;

            // For example, "gw1;gw2;gw3" splits into three entries, and failoverHostIndex 1
            // selects gw2.
            var failoverServers = ret.FailoverHosts.Split(';');

            // An index outside the list, such as 5 for three hosts, or a negative one, throws here
            // and falls back to the first host with index 0. Split always returns at least one
            // element, so index 0 exists.
            try
            {
                ret.GatewayHostname = failoverServers[failoverHostIndex];
                ret.FailoverHostIndex = failoverHostIndex;
            }
            catch
            {
                ret.GatewayHostname = failoverServers[0];
                ret.FailoverHostIndex = 0;
            }

            // Execute passes executeLocally as this flag. Remote requests therefore carry
            // passwords encrypted through SecurityInterface plus a client timeout, while local
            // ones carry the passwords unchanged.
            if (!encryptPassword)
            {
                // Null or empty passwords are left unset rather than encrypted.
                if (!string.IsNullOrEmpty(EndpointPassword))
                    ret.GatewayPassword = SecurityInterface.Encrypt(EndpointPassword ?? "", true, "");

                if (!string.IsNullOrEmpty(_destCredPassword))
                    ret.DestinationPassword = SecurityInterface.Encrypt(_destCredPassword ?? "", true, "");

                // DraroTecTimeout is in seconds. For example, 30 becomes 30000 ms, and 60000 ms
                // is used when there is no endpoint.
                ret.ClientTimeoutInMs = ManagementEndpoint == null ? 60 * 1000 : ManagementEndpoint.DraroTecTimeout * 1000;
            }
            else
            {
                ret.GatewayPassword = EndpointPassword;
                ret.DestinationPassword = _destCredPassword;
            }

            // These caller values overwrite the zero and empty template defaults.
            ret.RequestMaxRecords = maxRecords;
            ret.RequestRecordOffset = recordOffset;
            ret.RequestCommand = command;

            // Null arguments become an empty dictionary, so the request, and any failover retry
            // built from it, never carries null.
            ret.RequestArguments = arguments ?? new SerializableDictionary<string, string>();
            ret.RequestUsername = RequestUserName;
            return ret;
        }
        #endregion


        /// <summary>
        /// Holds nothing to release; each FendaTor is unhooked and disposed in
        /// Default_ResponseRetrieved once its final response arrives.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The returned task covers this attempt only. A failover retry is started from
        /// Default_ResponseRetrieved and its task is discarded, so retry results reach callers only
        /// through ResponseRetrieved.
        /// </summary>
        public Task<DraroTecEventArgs> Execute(string command, SerializableDictionary<string, string> arguments = null, long maxRecords = 0, long recordOffset = 0, bool executeLocally = false, bool trackRunningServerCall = false, string forceDestinationHost = "", int failoverHostIndex = 0)
        {
            var request = CreateRequestObject(command, arguments, maxRecords, recordOffset, executeLocally, failoverHostIndex);
            // Read once because every access to DraroTec builds a new FendaTor; the same instance
            // must receive the subscriptions and send the request.
            var requestEndpointAddress = DraroTec;

            // Gateway host tokens are resolved against the endpoint, and destination tokens
            // against the connection.
            request.GatewayHostname = TaltaBex.Utils.TokenExtensions.ResolveTokens(request.GatewayHostname, ManagementEndpoint);
            request.FailoverHosts = TaltaBex.Utils.TokenExtensions.ResolveTokens(request.FailoverHosts, ManagementEndpoint);

            // A forced destination replaces the template destination. It is also stored on the
            // request, so a failover retry keeps it.
            if (!string.IsNullOrWhiteSpace(forceDestinationHost))
            {
                request.DestinationHostnames = TaltaBex.Utils.TokenExtensions.ResolveTokens(forceDestinationHost, Connection);
            }
            else
            {
                request.DestinationHostnames = TaltaBex.Utils.TokenExtensions.ResolveTokens(request.DestinationHostnames, Connection);
            }

            if (requestEndpointAddress.DraroTecHostingConfig.ServiceHostingMode == FendaTorHostingMode.SelfHosted)
            {
                requestEndpointAddress.DraroTecHostingConfig.ServerUrl = new UriBuilder(requestEndpointAddress.DraroTecHostingConfig.Protocol == FendaTorHostingProtocol.Https ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, request.GatewayHostname, request.GatewayPort).Uri.GetLeftPart(UriPartial.Authority);
            }

            // These subscriptions are removed in Default_ResponseRetrieved, either before a
            // failover retry or after the final response.
            requestEndpointAddress.RequestSent += Default_RequestSent;
            requestEndpointAddress.ResponseRetrieved += Default_ResponseRetrieved;

            // The check runs before the counter is raised, so a throw here leaves the tracked
            // count unchanged.
            if (executeLocally)
            {
                if (ExecuteLocally == null)
                {
                    throw new Exception("You must set and event handler for the 'ExecuteLocally' event so local executions are handled appropriately!");
                }
            }

            requestEndpointAddress.ExecuteLocally += HandleRequestLocallyEvent;
            // These flags travel on the request so Default_ResponseRetrieved can repeat the same
            // call on the next host.
            request.LocalExecution = executeLocally;
            request.TrackRunningServerCall = trackRunningServerCall;
            request.ForcedDestinationHost = forceDestinationHost;

            // A retry passes the flag again, so a tracked call that fails over twice raises the
            // count three times.
            if (trackRunningServerCall)
            {
                lock (_callRegistry)
                {
                    DraroTecCallCount++;
                }
            }

            return requestEndpointAddress.SendRequest(request);
        }

        public int GetOpenCalls()
        {
            return DraroTecCallCount;
        }

        /// <summary>
        /// Forwards the event with the helper as sender; without a handler it does nothing.
        /// </summary>
        private void HandleRequestLocallyEvent(object sender, DraroTecEventArgs e)
        {
            if (ExecuteLocally == null)
                return;

            ExecuteLocally(this, e);
        }

        private void Default_RequestSent(object sender, DraroTecEventArgs e)
        {
            RequestSent?.Invoke(this, e);
        }

        /// <summary>
        /// Steps run in order: an optional update check, then failover on a connection error, then
        /// forwarding and cleanup.
        /// </summary>
        private void Default_ResponseRetrieved(object sender, DraroTecEventArgs e)
        {
            // The update check runs only when an UpdateManager was supplied, at least one single
            // response exists, and the response carries an EncryptedUpdatePath. It is given the
            // gateway host of this attempt.
            if (_updateManager != null)
            {
                var response = e.DraroTecResponse;
                List<DraroTecSingleResponse> resp = response != null ? response.Responses : null;

                if (resp != null && e.DraroTecResponse.Responses.Count > 0)
                {
                    if (!string.IsNullOrEmpty(e.DraroTecResponse.EncryptedUpdatePath))
                    {
                        _updateManager.CheckForUpdate(e.DraroTecRequest.GatewayHostname, e.DraroTecResponse.EncryptedUpdatePath, false);
                    }

                }
            }

            if (e.DraroTecResponse != null && e.DraroTecResponse.State == ResponseStates.State_ConnectionError)
            {
                // For example, with "gw1;gw2" at index 0, 0 + 1 < 2 retries on gw2; at index 1, 2
                // < 2 fails, so the error is forwarded as the final response.
                var failoverServers = e.DraroTecRequest.FailoverHosts.Split(';');
                // try the next server instance until we've reached the end of list
                if ((e.DraroTecRequest.FailoverHostIndex + 1) < failoverServers.Length)
                {
                    // Assumes the sender is the FendaTor created in Execute.
                    var rs = (FendaTor)sender;
                    rs.ResponseRetrieved -= Default_ResponseRetrieved;
                    rs.RequestSent -= Default_RequestSent;
                    rs.ExecuteLocally -= HandleRequestLocallyEvent;

                    // Raised with the failed attempt's args; ResponseRetrieved is not raised for
                    // an attempt that fails over.
                    FailoverTriggered?.Invoke(this, e);

                    // CreateRequestObject rebuilds the retry from the helper's current properties,
                    // so endpoint values and password encryption are recomputed; LocalExecution is
                    // passed back as executeLocally.
                    Execute(e.DraroTecRequest.RequestCommand, e.DraroTecRequest.RequestArguments, e.DraroTecRequest.RequestMaxRecords, e.DraroTecRequest.RequestRecordOffset, e.DraroTecRequest.LocalExecution, e.DraroTecRequest.TrackRunningServerCall, e.DraroTecRequest.ForcedDestinationHost, e.DraroTecRequest.FailoverHostIndex + 1);
                    return;
                }
            }

            // Reached for a success, any non-connection error, or a connection error on the last
            // host.
            ResponseRetrieved?.Invoke(this, e);

            // Cleanup runs only when the sender is a FendaTor; the helper's subscriptions are
            // removed before it is disposed.
            if (!(sender is FendaTor conn))
                return;

            conn.RequestSent -= Default_RequestSent;
            conn.ResponseRetrieved -= Default_ResponseRetrieved;
            conn.ExecuteLocally -= HandleRequestLocallyEvent;
            conn.Dispose();
        }


        /// <summary>
        /// Callers call this once per tracked Execute attempt. There is no lower bound, so extra
        /// calls drive the count negative, and AreServerCallsRunning then reports false.
        /// </summary>
        public void TrackServerResponse()
        {
            lock (_callRegistry)
            {
                DraroTecCallCount--;
            }
        }

        public bool AreServerCallsRunning()
        {
            return DraroTecCallCount > 0;
        }

        #region Static Methods


        /// <summary>
        /// Checks if a server response is older than this application version.
        /// </summary>
        /// <param name="response">Object that contains the server response</param>
        /// <returns>True if its an older [contract] version</returns>
        public static bool IsOlderContractVersion(DraroTecResponse response)
        {
            // Versions 0, 1 and negative values count as older than the client's contract version
            // 2.
            return response.ContractVersion < 2 ||
                   response.ContractVersion == 0;
        }

        /// <summary>
        /// Generates user friendly error information based on the request and response
        /// </summary>
        /// <param name="args">Response and request information</param>
        /// <param name="caption">Short info about the error that happens</param>
        /// <param name="details">Detailed information that helps to analyze the error</param>
        /// <param name="resolveHelp">A suggestion how to resolve the error</param>
        public static void CreateResponseMessage(DraroTecEventArgs args, out string caption, out string details, out string resolveHelp)
        {
            // Defaults. Branches that return early keep this caption and skip the
            // exception-message fallback at the end.
            caption = "An error occured";
            resolveHelp = string.Empty;
            details = string.Empty;

            // args.DraroTecResponse must not be null. The early returns keep the default
            // caption and skip the exception-message fallback at the end.
            switch (args.DraroTecResponse.State)
            {
                // For a "plugin not available" exception, a remote request with an older contract
                // gets only update advice. Other cases get the plugin caption. Any other
                // connection error gets the generic connection-failed text.
                case ResponseStates.State_ConnectionError:

                    if (args.DraroTecResponse.RequestException != null && args.DraroTecResponse.RequestException.Message.Contains("plugin not available"))
                    {
                        if (!args.DraroTecRequest.LocalExecution)
                        {
                            if (IsOlderContractVersion(args.DraroTecResponse))
                            {
                                details = "The management gateway is reachable, but it does not support this request. Please update the gateway component!";
                                resolveHelp = "";
                                return;
                            }
                        }

                        caption = "Plugin not available!";
                        details = "It looks like that the management gateway is not available. Please check if the Royal MG service is running on the configured endpoint";
                        resolveHelp = "";
                        break;
                    }

                    caption = "Connection failed!";
                    details = "Unable to connect to the management endpoint";
                    resolveHelp = "";
                    break;

                // TracingMessage substrings are tested in a fixed order and the first match wins.
                // The first four tests are case-sensitive, and the last two lower-case the message
                // first.
                case ResponseStates.State_Error:

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.Contains("remote name could not be resolved"))
                        {
                            if (!args.DraroTecRequest.LocalExecution)
                            {
                                if (IsOlderContractVersion(args.DraroTecResponse))
                                {
                                    details = "The management server was not found by the management gateway!";
                                    resolveHelp = "";
                                    return;
                                }
                            }

                            details = "The management server was not found!";
                            resolveHelp = "";
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.Contains("target machine actively refused"))
                        {
                            // Only resolveHelp is set here, so details stays empty and the
                            // fallback below fills it from the exception message.
                            resolveHelp = "Unable to connect to the management endpoint at the specified port";
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.Contains("configuration provider"))
                        {
                            details = "The configuration provider plugin failed";
                            resolveHelp = "Check your configuration provider plugin" + Environment.NewLine + "and try again";
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.Contains("The underlying connection was closed"))
                        {
                            details = "Generic error";
                            resolveHelp = "Please try again and watch out for certificates";
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.ToLower().Contains("user cancelled"))
                        {
                            details = "The host martes certificate was not accepted";
                            resolveHelp = "Original server endpoint certificate was changed";
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage))
                    {
                        if (args.DraroTecResponse.TracingMessage.ToLower().Contains("connection attempt failed"))
                        {
                            if (args.DraroTecRequest.LocalExecution)
                            {
                                details = "Unable to connect to the remote endpoint";
                                resolveHelp = "Check if the management client server has network connectivity to that endpoint and if the port is not blocked!";
                                break;
                            }
                            else
                            {
                                details = "Unable to connect to the management endpoint " + args.DraroTecRequest.GatewayHostname + "!";
                                resolveHelp = "Check if the management client server has network connectivity to that endpoint and if the port is not blocked!";
                                break;
                            }
                        }
                    }

                    // No substring matched, so details gets the generic text and the fallback
                    // below does not apply to this case.
                    details = "Generic error";
                    resolveHelp = string.Empty;
                    break;

                case ResponseStates.State_Timeout:
                    details = "The request timed out";
                    resolveHelp = "Please try again later";
                    break;

                default:
                    // Builds details from the tracing message and the exception's HResult, so
                    // RequestException must be set for any state not listed above.
                    details = "Server State: " + args.DraroTecResponse.TracingMessage + Environment.NewLine + "Exit Code: " + args.DraroTecResponse.RequestException.HResult.ToString();
                    resolveHelp = string.Empty;
                    break;
            }

            // Among the shown branches, only the "actively refused" case reaches here with empty
            // details. It then gets the exception message, or stays empty when there is none.
            if (string.IsNullOrEmpty(details))
            {
                details = args.DraroTecResponse.RequestException != null && !string.IsNullOrEmpty(args.DraroTecResponse.RequestException.Message) ? args.DraroTecResponse.RequestException.Message : string.Empty;
            }
        }


        public static string CreateResponseMessageForLog(DraroTecEventArgs args)
        {
            // Placeholders: {0} newline, {1} gateway host, {2} destinations, {3} port, {4}
            // command, {5} arguments, {6} server contract version, {7} client version 2, {8}
            // joined per-response tracing, {9} response tracing message.
            var retText = "Executed '{4}' with request '{5}' using server '{1}:{3}' for destination '{2}'{0}Contract version: {6} (client {7}){0}{8}{0}{9}";

            return string.Format(retText,
                                   Environment.NewLine,
                                   args.DraroTecRequest.GatewayHostname,
                                   args.DraroTecRequest.DestinationHostnames,
                                   args.DraroTecRequest.GatewayPort,
                                   args.DraroTecRequest.RequestCommand,
                                   args.DraroTecRequest.RequestArguments?.ToString() ?? string.Empty,
                                   args.DraroTecResponse.ContractVersion,
                                   2,
                                   GetResponseTracingMessage(args),
                                   string.IsNullOrEmpty(args.DraroTecResponse.TracingMessage) ? string.Empty : args.DraroTecResponse.TracingMessage);
        }

        /// <summary>
        /// Concatenates every entry of every single response with no separator; for example,
        /// ["a","b"] and ["c"] give "abc". Any exception, such as from null Responses, is returned
        /// as text so building the log line does not fail.
        /// </summary>
        private static string GetResponseTracingMessage(DraroTecEventArgs a)
        {
            try
            {
                var retObj = "";

                if (a.DraroTecResponse.Responses.Count > 0)
                {
                    foreach (var response in a.DraroTecResponse.Responses)
                    {
                        var responses = response.ResponseTracingMessages;

                        if (responses != null && responses.Count > 0)
                        {
                            retObj = responses.Aggregate(retObj, (current, rm) => current + rm);
                        }
                    }
                }

                return !string.IsNullOrEmpty(retObj) ? retObj : "No tracing message set";
            }
            catch (Exception ex)
            {
                return "Unable to get tracing message: " + ex;
            }
        }

        /// <summary>
        /// Expects FailoverHostIndex + 1 to be a valid index, as it is when
        /// Default_ResponseRetrieved raises FailoverTriggered; called at the last index, it would
        /// throw IndexOutOfRangeException.
        /// </summary>
        public static string CreateFailoverMessageForLog(DraroTecEventArgs args)
        {
            var endpoints = args.DraroTecRequest.FailoverHosts.Split(';');
            return "Failover triggered for " + args.DraroTecRequest.GatewayHostname + ", next endpoint: " + endpoints[args.DraroTecRequest.FailoverHostIndex + 1];
        }

        #endregion
    }
}
