/*
 * Lists Hyper-V instances and starts, stops, saves or pauses them through server requests named by
 * the operation strings below. Every request sends the auth cookie kept in _authCookie. That
 * cookie is only refreshed when a GetInstances response is parsed, so an instance operation sends
 * the value from the last parsed instance list. Until one has been parsed it sends "0", the
 * field's default. Operation requests are wrapped so that exceptions thrown while sending them are
 * logged rather than passed to the caller.
 */
using System.Collections.Generic;
using System.Threading;
using CytaTro.Server.DraroTec;
using MelteNex.XF.Models;
using TaltaBex;
using MelteNex.XF.Tables;

namespace MelteNex.XF.Services.Management
{
    public class HyperVService : DraroTecServiceBase<HyperVModel>
    {
        #region Private Fields

        /// <summary>
        /// Passed to the base class at construction. Request and the four operation names below it
        /// share this prefix.
        /// </summary>
        private static readonly string ServerRequest = "Tsd.Vmm";
        private static readonly string Request = "Tsd.Vmm:GetInstances";
        private static readonly string Start = "Tsd.Vmm:StartInstance";
        private static readonly string Stop = "Tsd.Vmm:StopInstance";
        private static readonly string Save = "Tsd.Vmm:SaveStateOfInstance";
        private static readonly string Pause = "Tsd.Vmm:PauseInstance";

        private int _authCookie;
        private readonly RoyalHyperVConnection _hyperVConnection;

        #endregion

        #region Constructors

        public HyperVService(RoyalHyperVConnection model) : base(model, ServerRequest)
        {
            _hyperVConnection = model;
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// Handles only GetInstances responses. For any other request, such as a start or stop, it
        /// returns null and leaves the cookie unchanged. Each table row becomes one HyperVModel,
        /// and columns the row lacks become null through the TryGet fallbacks. If cancellation is
        /// requested partway through, the rows read so far are still returned and the cookie is
        /// still updated.
        /// </summary>
        protected override IList<HyperVModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            IList<HyperVModel> result = null;

            if (GetRequest(e) == Request)
            {
                var dataTable = GetTable(e);
                var items = new List<HyperVModel>();
                foreach (var row in dataTable.Rows)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    var item = new HyperVModel
                    {
                        Name = row.TryGetString(DocumentStore.GetHyperVInstanceName, null),
                        State = row.TryGetString(DocumentStore.GetHyperVInstanceState, null),
                        StateValue = row.TryGetValue<int?>(DocumentStore.GetHyperVInstanceStateValue, null),
                        Health = row.TryGetString(DocumentStore.GetHyperVInstanceHealth, null),
                        OperationalStatus = row.TryGetString(DocumentStore.GetHyperVInstanceOperationalState, null),
                        Uptime = row.TryGetString(DocumentStore.GetHyperVInstanceUptime, null),
                        LastStateChange = row.TryGetValue<System.DateTime?>(DocumentStore.GetHyperVInstanceLastStateChange, null),
                        LastConfigChange = row.TryGetValue<System.DateTime?>(DocumentStore.GetHyperVInstanceLastConfigurationChange, null),
                        InstallDate = row.TryGetValue<System.DateTime?>(DocumentStore.GetHyperVInstanceInstallDate, null),
                        ProcessID = row.TryGetValue<int?>(DocumentStore.GetHyperVInstanceProcessId, null),
                        VMID = row.TryGetString(DocumentStore.GetHyperVInstanceVmId, null),
                        ComputerName = row.TryGetString(DocumentStore.GetHyperVInstanceComputerName, null)
                    };


                    items.Add(item);
                }

                result = items;
                // The new cookie is read from this response and included in every later request
                // from this service.
                _authCookie = GetAuthCookie(GetResponse(e));
            }
            return result;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Called by the base class whenever a refresh is needed. Querying here always means
        /// listing instances.
        /// </summary>
        public override void IssueQueryCommand()
        {
            GetInstances();
        }
        public void GetInstances()
        {
            var parameters = new SerializableDictionary<string, string>
            {
                [DocumentStore.ExtensionName] = string.Empty,
                [DocumentStore.AuthCookie] = _authCookie.ToString()
            };
            // The cookie string is the value from the most recent parsed instance list.
            Execute(Request, parameters, trackRunningServerCall: false);
        }
        public void StartInstance(string vmid)
        {
            ExecuteInternal(Start, vmid);
        }

        public void StopInstance(string vmid)
        {
            ExecuteInternal(Stop, vmid);
        }

        public void SaveStateOfInstance(string vmid)
        {
            ExecuteInternal(Save, vmid);
        }

        public void PauseInstance(string vmid)
        {
            ExecuteInternal(Pause, vmid);
        }
        /// <summary>
        /// Sends the VM id, the Hyper-V table name and the current cookie with the given operation
        /// name.
        /// </summary>
        private void ExecuteInternal(string operation, string vmid)
        {
            try
            {
                var parameters = new SerializableDictionary<string, string>
                {
                    [HyperVDataTable.ParameterVMId] = vmid,
                    [DocumentStore.ExtensionName] = HyperVDataTable.TableName,
                    [DocumentStore.AuthCookie] = _authCookie.ToString()
                };
                Execute(operation, parameters, trackRunningServerCall: false);
            }
            catch (System.Exception e)
            {
                // Errors are only logged, against the connection, so the calling
                // Start/Stop/Save/Pause method returns normally and the caller gets no sign of
                // failure.
                AppLog.Log(
                    "HyperVService.ExecuteInternal, operation: " + operation,
                    null,
                    nameof(HyperVService),
                    RoyalLogEntry.Severities.Error,
                    _hyperVConnection,
                    e);
            }
        }

        #endregion
    }
}
