/*
 * Lists Windows processes through the gateway service and ends a single process by its handle.
 * ListProcesses, which IssueQueryCommand also calls, sends the connection's GetOwner setting under
 * the "ListProcesses" command. ParseTableResult, which overrides the base parser, turns only
 * replies with that same command name into WindowsProcessModel rows. TerminateProcess sends the
 * process handle and gives the target computer as the destination host. If building or sending
 * that command throws, it writes the exception to the log and does not rethrow it. The stored
 * connection is the only state shared across these calls.
 */
using CytaTro.Server.DraroTec;
using MelteNex.XF.Models;
using System.Collections.Generic;
using System.Threading;
using CytaTro.Utils;

namespace MelteNex.XF.Services.Management
{
    /// <summary>
    /// Lists Windows processes through the gateway service and ends a chosen process on a named
    /// computer.
    /// </summary>
    public class WindowsProcessesService : DraroTecServiceBase<WindowsProcessModel>
    {
        /// <summary>
        /// The name is looked up once, when the type loads, and every instance passes it to the
        /// base constructor.
        /// </summary>
        private static readonly string serviceName = StringResources.Lookup(75062);
        /// <summary>
        /// This one string names the outgoing query and is also matched against each reply's
        /// CommandName, so the query and the parse change together.
        /// </summary>
        private static readonly string tableCommandName = "ListProcesses";
        private static readonly string terminateProcessCommandName = "TerminateProcess";
        /// <summary>
        /// The typed connection is kept so ListProcesses can read GetOwner and the error log can be
        /// tied to this connection.
        /// </summary>
        private readonly TaltaBex.RoyalWindowsProcessesConnection connection;

        public WindowsProcessesService(TaltaBex.RoyalWindowsProcessesConnection model) : base(model, serviceName)
        {
            // The same model also goes to the base constructor, so both refer to one connection
            // object.
            connection = model;
        }

        /// <summary>
        /// Only a "ListProcesses" reply yields a list; a "TerminateProcess" reply returns null.
        /// Cancellation stops the loop and returns the processes read so far.
        /// </summary>
        protected override IList<WindowsProcessModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            // Starting from null means any reply with a different command name, including a
            // terminate reply, returns null rather than an empty list.
            List<WindowsProcessModel> tableResult = null;
            // The == comparison is ordinal and case-sensitive, so a reply named "listprocesses"
            // would not be parsed.
            if (e.CommandName == tableCommandName)
            {
                // Parse the results from the Server Service
                RUDataTable dataTable = e.GetRUDataTable();
                // A matching reply with no rows returns an empty list, which callers can tell
                // apart from the null returned for other commands.
                tableResult = new List<WindowsProcessModel>();

                // Only the fields read as nullable types can carry "no value". The plain uint and
                // ulong fields always hold a number.
                foreach (RUDataRow row in dataTable.Rows)
                {
                    // The check runs before each row is read, so a cancellation that arrives after
                    // the last row still returns the full list.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Convert the Row to a process model and add it to the results table.
                    WindowsProcessModel model = new WindowsProcessModel
                    {
                        Caption = row.TryGetString("Caption"),
                        CommandLine = row.TryGetString("CommandLine"),
                        CreationClassName = row.TryGetString("CreationClassName"),
                        CreationDate = row.TryGetValue<System.DateTime?>("CreationDate"),
                        CSCreationClassName = row.TryGetString("CSCreationClassName"),
                        CSName = row.TryGetString("CSName"),
                        Description = row.TryGetString("Description"),
                        ExecutablePath = row.TryGetString("ExecutablePath"),
                        ExecutionState = row.TryGetValue<ushort?>("ExecutionState"),
                        Handle = row.TryGetString("Handle"),
                        HandleCount = row.TryGetValue<uint>("HandleCount"),
                        InstallDate = row.TryGetValue<System.DateTime?>("InstallDate"),
                        KernelModeTime = row.TryGetValue<ulong>("KernelModeTime"),
                        MaximumWorkingSetSize = row.TryGetValue<uint?>("MaximumWorkingSetSize"),
                        MinimumWorkingSetSize = row.TryGetValue<uint?>("MinimumWorkingSetSize"),
                        Name = row.TryGetString("Name"),
                        OSCreationClassName = row.TryGetString("OSCreationClassName"),
                        OSName = row.TryGetString("OSName"),
                        OtherOperationCount = row.TryGetValue<ulong>("OtherOperationCount"),
                        OtherTransferCount = row.TryGetValue<ulong>("OtherTransferCount"),
                        Owner = row.TryGetString("Owner"),
                        PageFaults = row.TryGetValue<uint>("PageFaults"),
                        PageFileUsage = row.TryGetValue<uint>("PageFileUsage"),
                        ParentProcessId = row.TryGetValue<uint>("ParentProcessId"),
                        PeakPageFileUsage = row.TryGetValue<uint>("PeakPageFileUsage"),
                        PeakVirtualSize = row.TryGetValue<ulong>("PeakVirtualSize"),
                        PeakWorkingSetSize = row.TryGetValue<uint>("PeakWorkingSetSize"),
                        Priority = row.TryGetValue<uint>("Priority"),
                        PrivatePageCount = row.TryGetValue<ulong>("PrivatePageCount"),
                        ProcessId = row.TryGetValue<uint>("ProcessId"),
                        QuotaNonPagedPoolUsage = row.TryGetValue<uint>("QuotaNonPagedPoolUsage"),
                        QuotaPagedPoolUsage = row.TryGetValue<uint>("QuotaPagedPoolUsage"),
                        QuotaPeakNonPagedPoolUsage = row.TryGetValue<uint>("QuotaPeakNonPagedPoolUsage"),
                        QuotaPeakPagedPoolUsage = row.TryGetValue<uint>("QuotaPeakPagedPoolUsage"),
                        ReadOperationCount = row.TryGetValue<ulong>("ReadOperationCount"),
                        ReadTransferCount = row.TryGetValue<ulong>("ReadTransferCount"),
                        SessionId = row.TryGetValue<uint>("SessionId"),
                        Status = row.TryGetString("Status"),
                        TerminationDate = row.TryGetValue<System.DateTime?>("TerminationDate"),
                        ThreadCount = row.TryGetValue<uint>("ThreadCount"),
                        UserModeTime = row.TryGetValue<ulong>("UserModeTime"),
                        VirtualSize = row.TryGetValue<ulong>("VirtualSize"),
                        WindowsVersion = row.TryGetString("WindowsVersion"),
                        WorkingSetSize = row.TryGetValue<ulong>("WorkingSetSize"),
                        WriteOperationCount = row.TryGetValue<ulong>("WriteOperationCount"),
                        WriteTransferCount = row.TryGetValue<ulong>("WriteTransferCount"),
                        ComputerName = row.TryGetString("ComputerName"),
                    };

                    // Rows keep the table's order, and nothing here removes duplicates or sorts
                    // them.
                    tableResult.Add(model);
                }
            }
            // Return the collection of results.
            return tableResult;
        }

        public override void IssueQueryCommand()
        {
            // The base's general query entry point runs the same listing as a direct ListProcesses
            // call.
            ListProcesses();
        }

        public void ListProcesses()
        {
            // GetOwner is sent as its ToString() text, not in the "1"/"0" form the VMware service
            // uses for its flag.
            SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>()
            {
                { "GetOwner", connection.GetOwner.ToString() }
            };

            // No destination host is forced here, unlike TerminateProcess.
            Execute(tableCommandName, parameters);

        }

        /// <summary>
        /// computerName is passed only as the destination host argument and is never added to the
        /// parameter set.
        /// </summary>
        public void TerminateProcess(string computerName, string processHandle)
        {
            // An exception thrown while the parameters are built or the command is sent stops
            // here, so callers cannot tell from this call that it failed.
            try
            {
                SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>()
                    {
                        { "@processHandle", processHandle },
                    };
                // computerName is passed by name, so the two parameters that
                // TerminalServiceService passes as false keep their declared defaults here.
                Execute(terminateProcessCommandName, parameters, 0, 0, forceDestinationHost: computerName);
            }
            catch (System.Exception ex)
            {
                // The exception object is passed to the logger as its own argument, not folded
                // into the message text as TerminalServiceService does.
                TaltaBex.RoyalLogEntry.WriteLogEntry("Error executing " + terminateProcessCommandName, null, StringResources.Lookup(75169),
                    TaltaBex.RoyalLogEntry.Severities.Error, connection, ex);
            }
        }
    }
}
