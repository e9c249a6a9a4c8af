/*
 * Lists Windows services on a server and starts, stops or restarts one, on top of a base class
 * that runs named commands and hands back table results. A query goes from IssueQueryCommand to
 * ListServices, which sends the list command with the server address from the connection. The
 * returned table comes back through ParseTableResult, which turns each row into a
 * WindowsServiceModel. Start, stop and restart all go through StartServiceAction, which sends the
 * service name to a chosen host and keeps errors from reaching the caller.
 */
using CytaTro;
using DraroTec = CytaTro.Server.DraroTec;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace MelteNex.XF.Services.Management
{
    public class WindowsServicesService : DraroTecServiceBase<WindowsServiceModel>
    {
        /// <summary>
        /// These strings are looked up once, when the type loads, and all instances share them.
        /// ParseTableResult compares incoming command names with _ListCommand, so that value must
        /// stay the same as the one ListServices sends.
        /// </summary>
        private static readonly string ConfigurationManagementShow = StringResources.Lookup(75629);
        private static readonly string _ListCommand = StringResources.Lookup(75403);
        private static readonly string _StartCommand = StringResources.Lookup(75603);
        private static readonly string _RestartCommand = StringResources.Lookup(75450);
        private static readonly string _StopCommand = StringResources.Lookup(75438);
        /// <summary>
        /// Keys for the command parameters, plus the key of the temporary property read from the
        /// connection.
        /// </summary>
        private const string _parameterIpAddress = "IpAddress";
        private const string _parameterServiceName = "ServiceName";
        private const string _propertyServerIpAddress = "ServerIpAddress";

        /// <summary>
        /// The connection is also handed to the base constructor; this class uses it to read the
        /// server address and to write log entries.
        /// </summary>
        private readonly RoyalWindowsServicesConnection _model;


        public WindowsServicesService(RoyalWindowsServicesConnection model)
            : base(model, ConfigurationManagementShow)
        {
            _model = model;
        }

        /// <summary>
        /// Returns null rather than an empty list for any command other than the list command, such
        /// as results of start or stop. If cancellation is requested partway, the loop stops and
        /// the rows mapped so far are returned.
        /// </summary>
        protected override IList<WindowsServiceModel> ParseTableResult(DraroTec.DraroTecEventArgs e, CancellationToken cancellationToken) {

            List<WindowsServiceModel> lstResults = null;

            if (e.CommandName == _ListCommand)
            {
                var tableResult = e.GetRUDataTable();
                lstResults = new List<WindowsServiceModel>();

                foreach (var row in tableResult.Rows)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Each column read passes null as its second argument, and the computer name
                    // comes from a shared column rather than a service-specific one.
                    WindowsServiceModel wsModel =
                        new WindowsServiceModel
                        {
                            AcceptPause = row.TryGetValue<bool>(RoyalManagementColumns._columnWindowsServiceAcceptPause, null),
                            AcceptStop = row.TryGetValue<bool>(RoyalManagementColumns._columnWindowsServiceAcceptStop, null),
                            Caption = row.TryGetString(RoyalManagementColumns._columnWindowsServiceCaption, null),
                            CheckPoint = row.TryGetValue<uint>(RoyalManagementColumns._columnWindowsServiceCheckPoint, null),
                            CreationClassName = row.TryGetString(RoyalManagementColumns._columnWindowsServiceCreationClassName, null),
                            Description = row.TryGetString(RoyalManagementColumns._columnWindowsServiceDescription, null),
                            DesktopInteract = row.TryGetValue<bool>(RoyalManagementColumns._columnWindowsServiceDesktopInteract, null),
                            DisplayName = row.TryGetString(RoyalManagementColumns._columnWindowsServiceDisplayName, null),
                            ErrorControl = row.TryGetString(RoyalManagementColumns._columnWindowsServiceErrorControl, null),
                            ExitCode = row.TryGetValue<uint>(RoyalManagementColumns._columnWindowsServiceExitCode, null),
                            InstallDate = row.TryGetValue<DateTime?>(RoyalManagementColumns._columnWindowsServiceInstallDate, null),
                            Name = row.TryGetString(RoyalManagementColumns._columnWindowsServiceName, null),
                            PathName = row.TryGetString(RoyalManagementColumns._columnWindowsServicePathName, null),
                            ProcessId = row.TryGetValue<uint>(RoyalManagementColumns._columnWindowsServiceProcessId, null),
                            ServiceType = row.TryGetString(RoyalManagementColumns._columnWindowsServiceType, null),
                            StartMode = row.TryGetString(RoyalManagementColumns._columnWindowsServiceStartMode, null),
                            StartName = row.TryGetString(RoyalManagementColumns._columnWindowsServiceStartName, null),
                            Started = row.TryGetValue<bool>(RoyalManagementColumns._columnWindowsServiceStarted, null),
                            State = row.TryGetString(RoyalManagementColumns._columnWindowsServiceState, null),
                            Status = row.TryGetString(RoyalManagementColumns._columnWindowsServiceStatus, null),
                            SystemName = row.TryGetString(RoyalManagementColumns._columnWindowsServiceSystemName, null),
                            ComputerName = row.TryGetString(RoyalManagementColumns._columnComputerName, null),
                        };
                    lstResults.Add(wsModel);
                }
            }
            // Callers must handle both a null result and a partial list after cancellation.
            return lstResults;
        }


        public override void IssueQueryCommand()
        {
            ListServices();
        }

        public void ListServices()
        {
            var parms = new DraroTec.SerializableDictionary<string, string>();

            // String.Empty is the default given for the server address when the connection's
            // temporary property is read.
            parms.Add(_parameterIpAddress, _model.GetTempPropertyValue<string>(_propertyServerIpAddress, String.Empty));

            Execute(_ListCommand, parms);
        }

        /// <summary>
        /// Start, stop and restart differ only in the command name they pass on.
        /// </summary>
        public void StartService(string computerName, string serviceName) {
            StartServiceAction(_StartCommand, computerName, serviceName);
        }

        public void StopService(string computerName, string serviceName) {
            StartServiceAction(_StopCommand, computerName, serviceName);
        }

        public void RestartService(string computerName, string serviceName) {
            StartServiceAction(_RestartCommand, computerName, serviceName);
        }

        /// <summary>
        /// computerName only picks the target host, through forceDestinationHost, and appears in
        /// the log. The command parameters carry just the service name.
        /// </summary>
        private void StartServiceAction(string commandName, string computerName, string serviceName) {

            // This message is logged before the try block, so it is written even if the command
            // later fails.
            _model.LogInformation($"Started Service with {commandName} on {computerName}");

            try
            {
                var parms = new DraroTec.SerializableDictionary<string, string>();

                parms.Add(_parameterServiceName, serviceName);

                Execute(commandName, parms, forceDestinationHost: computerName);
            }
            catch (Exception ex)
            {
                // Exceptions from building or running the command are passed to CatchError and not
                // rethrown, so callers get no failure signal from this method.
                ex.CatchError($"Error in StartServiceAction {commandName}");
            }
        }
    }
}
