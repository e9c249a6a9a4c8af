/*
 * Wraps a VMware connection as a DraroTec service that lists virtual machines and runs power and
 * guest actions on one machine at a time. ListVMs, also reached through IssueQueryCommand, sends
 * the ListVMs command with an HTTPS flag. ParseTableResult maps each row of that reply to a
 * VMwareModel. Each action method passes its worker command name and the machine's MoRef to a
 * two-argument Execute. That method forwards them to a three-argument Execute, which sends them
 * under one shared action command looked up from string resources and logs any exception against
 * the connection.
 */
using CytaTro.Server.DraroTec;
using MelteNex.XF.Models;
using System.Collections.Generic;
using System.Threading;
using CytaTro.Utils;

namespace MelteNex.XF.Services.Management
{
    public class VMwareService : DraroTecServiceBase<VMwareModel>
    {
        private static readonly string serviceName = StringResources.Lookup(77386);
        private static readonly string tableCommandName = "ListVMs";
        /// <summary>
        /// Every power and guest action is sent under this single command name. The specific
        /// operation travels in the WorkerCommand parameter.
        /// </summary>
        private static readonly string actionCommandName = StringResources.Lookup(76270);
        private static readonly string powerOnCommandName = "PowerOn";
        private static readonly string powerOffCommandName = "PowerOff";
        private static readonly string suspendCommandName = "Suspend";
        private static readonly string resetCommandName = "Reset";
        private static readonly string gueststateShutdownCommandName = "Shutdown";
        private static readonly string gueststateRestartCommandName = "Restart";
        private readonly TaltaBex.RoyalVMwareConnection connection;	

        public VMwareService(TaltaBex.RoyalVMwareConnection model) : base(model, serviceName)
        {
            connection = model;
        }

        protected override IList<VMwareModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            List<VMwareModel> tableResult = null;
            // Only the ListVMs reply is parsed; replies to action commands return null.
            if (e.CommandName == tableCommandName)
            {
                // Parse the results from the Server Service
                RUDataTable dataTable = e.GetRUDataTable();
                tableResult = new List<VMwareModel>();

                foreach (RUDataRow row in dataTable.Rows)
                {
                    // On cancellation the rows converted so far are still returned as a partial
                    // list.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Convert the Row to a model and add it to the results table.
                    VMwareModel model = new VMwareModel
                    {
                        Name = row.TryGetString("Name"),
                        OverallStatus = row.TryGetString("OverallStatus"),
                        GuestState = row.TryGetString("GuestState"),
                        GuestFullName = row.TryGetString("GuestFullName"),
                        GuestIpAddress = row.TryGetString("GuestIpAddress"),
                        MoRef = row.TryGetString("MoRef"),
                        ChangeVersion = row.TryGetString("ChangeVersion"),
                        UUID = row.TryGetString("UUID"),
                        Version = row.TryGetString("Version"),
                        Uptime = row.TryGetString("Uptime"),
                        ToolsVersion = row.TryGetString("ToolsVersion"),
                        MaxMemoryUsage = row.TryGetValue<int?>("MaxMemoryUsage"),
                        MaxCpuUsage = row.TryGetValue<int?>("MaxCpuUsage"),
                        PowerState = row.TryGetString("PowerState"),
                        GuestMemoryUsage = row.TryGetValue<long?>("GuestMemoryUsage"),
                        HostMemoryUsage = row.TryGetValue<long?>("HostMemoryUsage"),
                        OverallCpuUsage = row.TryGetValue<long?>("OverallCpuUsage"),
                        PrivateMemory = row.TryGetValue<long?>("PrivateMemory"),
                        GuestMemoryPercent = row.TryGetValue<int?>("GuestMemoryPercent"),
                        ProvisionedSpace = row.TryGetValue<long?>("ProvisionedSpace"),
                        UsedSpace = row.TryGetValue<long?>("UsedSpace"),
                        Notes = row.TryGetString("Notes"),
                        VncEnabled = row.TryGetValue<bool?>("VncEnabled"),
                        VncPort = row.TryGetValue<int?>("VncPort"),
                        VncPassword = row.TryGetString("VncPassword"),
                        ComputerName = row.TryGetString("ComputerName"),
                    };

                    tableResult.Add(model);
                }
            }
            // Return the collection of results.
            return tableResult;
        }

        public override void IssueQueryCommand()
        {
            ListVMs();
        }

        public void ListVMs()
        {
            // UseHttps is encoded as "1" or "0", the same encoding the action helper uses, so
            // queries and actions agree on the transport flag.
            SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>()
            {
                { "UseHttps", connection.UseHttps ? "1" : "0" },
                { "TrustedKeys", string.Empty }
            };

            Execute(tableCommandName, parameters);

        }

        /// <summary>
        /// The six action methods differ only in the worker command name. For example,
        /// PowerOffVM("vm-42") runs actionCommandName with WorkerCommand "PowerOff", the UseHttps
        /// flag and "vm-42" under the MoRef key.
        /// </summary>
        public void PowerOnVM(string moRef)
        {
            Execute(powerOnCommandName, moRef);
        }

        public void PowerOffVM(string moRef)
        {
            Execute(powerOffCommandName, moRef);
        }

        public void SuspendVM(string moRef)
        {
            Execute(suspendCommandName, moRef);
        }

        public void ResetVM(string moRef)
        {
            Execute(resetCommandName, moRef);
        }

        public void ShutdownGuest(string moRef)
        {
            Execute(gueststateShutdownCommandName, moRef);
        }

        public void RestartGuest(string moRef)
        {
            Execute(gueststateRestartCommandName, moRef);
        }

        /// <summary>
        /// Shifts the argument roles: the caller's command becomes the worker command, and
        /// actionCommandName becomes the command that is actually executed.
        /// </summary>
        void Execute(string command, string moRef)
        {
            Execute(actionCommandName, moRef, command);
        }

        /// <summary>
        /// Builds the action's parameter set; cmd is always actionCommandName when reached through
        /// the two-argument overload.
        /// </summary>
        void Execute(string cmd, string moRef, string workerCommand)
        {
            try
            {
                SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>
                {
                    { "WorkerCommand", workerCommand },
                    { "UseHttps", connection.UseHttps ? "1" : "0" }
                };
                // A null MoRef leaves the key out entirely, so the action is sent without any
                // machine reference.
                if (moRef != null)
                    parameters.Add("parm:parameters->parameter:Key->Values_Value", moRef);
                    
                Execute(cmd, parameters);
            }
            catch (System.Exception ex)
            {
                // The entry records the connection, a severity of Error and the exception itself,
                // so failures appear in the log rather than reaching the caller.
                TaltaBex.RoyalLogEntry.WriteLogEntry("Error executing " + cmd, null, StringResources.Lookup(77542),
                    TaltaBex.RoyalLogEntry.Severities.Error, connection, ex);
            }
        }

    }
}
