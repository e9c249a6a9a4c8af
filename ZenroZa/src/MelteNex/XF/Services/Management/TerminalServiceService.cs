/*
 * Wraps a terminal-services connection as a DraroTec service that lists server sessions and sends
 * session actions. GetSessions, also reached through IssueQueryCommand, sends the GetSessions
 * command with a ShowAll flag. When the reply arrives, ParseTableResult turns each row into a
 * TerminalServiceModel, replaces the flag with the reply's value and marks the service as queried.
 * ResetSession, RestartServer and SendMessage share one private Execute helper that logs
 * exceptions instead of rethrowing them. The _showAll flag is shared state: GetSessions may set it
 * before the first reply, and each parsed reply sets it afterwards.
 */
using CytaTro.Server.DraroTec;
using MelteNex.XF.Models;
using System.Collections.Generic;
using System.Threading;
using CytaTro.Utils;

namespace MelteNex.XF.Services.Management
{
    public class TerminalServiceService : DraroTecServiceBase<TerminalServiceModel>
    {
        private static readonly string serviceName = StringResources.Lookup(76985);
        private static readonly string tableCommandName = "GetSessions";
        private static readonly string resetSessionCommandName = "ResetSession";
        private static readonly string restartServerCommandName = "RestartServer";
        private static readonly string sendMessageCommandName = "SendMessage";
        private readonly TaltaBex.RoyalTerminalServicesConnection connection;
        /// <summary>
        /// Becomes true once a GetSessions reply has been parsed; until then GetSessions may set
        /// _showAll from the destination credentials.
        /// </summary>
        private bool _HasQueried;
        /// <summary>
        /// Sent with every command as the ShowAll parameter, so actions reuse whatever value the
        /// last query or reply left here.
        /// </summary>
        private bool _showAll;

        public TerminalServiceService(TaltaBex.RoyalTerminalServicesConnection model) : base(model, serviceName)
        {
            connection = model;
        }

        protected override IList<TerminalServiceModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            List<TerminalServiceModel> tableResult = null;
            // Replies to other commands, such as ResetSession, are not parsed here and yield null,
            // so only the GetSessions reply produces a list.
            if (e.CommandName == tableCommandName)
            {
                // Parse the results from the Server Service
                RUDataTable dataTable = e.GetRUDataTable();
                tableResult = new List<TerminalServiceModel>();

                foreach (RUDataRow row in dataTable.Rows)
                {
                    // Cancellation stops the loop but keeps the rows already converted, so a
                    // partial list is returned and both flags below are still updated.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Convert the Row to a model and add it to the results table.
                    TerminalServiceModel model = new TerminalServiceModel
                    {
                        ClientName = row.TryGetString("ClientName"),
                        ClientIPAddress = row.TryGetString("ClientIPAddress"),
                        ConnectionState = row.TryGetString("ConnectionState"),
                        ConnectTime = row.TryGetValue<System.DateTime?>("ConnectTime"),
                        CurrentTime = row.TryGetValue<System.DateTime?>("CurrentTime"),
                        DisconnectTime = row.TryGetValue<System.DateTime?>("DisconnectTime"),
                        LoginTime = row.TryGetValue<System.DateTime?>("LoginTime"),
                        LastInputTime = row.TryGetValue<System.DateTime?>("LastInputTime"),
                        IdleTime = row.TryGetString("IdleTime"),
                        SessionId = row.TryGetValue<int>("SessionId"),
                        UserName = row.TryGetString("UserName"),
                        DomainName = row.TryGetString("DomainName"),
                        WindowStationName = row.TryGetString("WindowStationName"),
                        DesktopWidth = row.TryGetValue<int>("DesktopWidth"),
                        DesktopHeight = row.TryGetValue<int>("DesktopHeight"),
                        ColorDepth = row.TryGetValue<int>("ColorDepth"),
                        BuildNumber = row.TryGetValue<int>("BuildNumber"),
                        ComputerName = row.TryGetString("ComputerName"),
                    };

                    tableResult.Add(model);
                }

                // The value from e.ToBool() replaces any earlier _showAll, so later queries and
                // actions send that value instead of the first guess.
                _showAll = e.ToBool();

                _HasQueried = true;
            }
            // Return the collection of results.
            return tableResult;
        }

        public override void IssueQueryCommand()
        {
            GetSessions();
        }

        public void GetSessions()
        {
            SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>();

            // This check runs only before the first parsed reply. A non-empty username and a
            // non-empty password together turn ShowAll on. If either is missing, _showAll keeps
            // its value, which is false on a new instance.
            if (!_HasQueried)
            {
                if (!string.IsNullOrEmpty(DestinationUsername) && !string.IsNullOrEmpty(DestinationPassword))
                    _showAll = true;
            }
            
            // bool.ToString() produces "True" or "False", so the parameter is sent as that text.
            parameters.Add("@ShowAll", _showAll.ToString());

            Execute(tableCommandName, parameters);

        }

        public void ResetSession(string computerName, string sessionId)
        {
            Execute(resetSessionCommandName, computerName, sessionId);
        }

        public void RestartServer(string computerName)
        {
            Execute(restartServerCommandName, computerName);
        }

        public void SendMessage(string computerName, string sessionId, string caption, string message)
        {
            Execute(sendMessageCommandName, computerName, sessionId, caption, message);
        }

        /// <summary>
        /// Optional arguments left null are left out of the dictionary. For example,
        /// RestartServer("srv1") sends only ShowAll, with "srv1" passed as the last argument of the
        /// base Execute rather than as an entry.
        /// </summary>
        void Execute(string command, string computerName, string sessionId = null, string caption = null, string message = null)
        {
            try
            {
                SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>()
                {
                    { "ShowAll", _showAll.ToString() }
                };
                if (sessionId != null)
                    parameters.Add("SessionId", sessionId);
                if (caption != null)
                    parameters.Add("Caption", caption);
                if (message != null)
                    parameters.Add("Message", message);

                Execute(command, parameters, 0, 0, false, false, computerName);
            }
            catch (System.Exception ex)
            {
                // The failure is only logged, so callers of the action methods get no error
                // signal.
                TaltaBex.RoyalLogEntry.WriteLogEntry("Error executing " + command + " command: " + ex.ToString());
            }
        }
    }
}
