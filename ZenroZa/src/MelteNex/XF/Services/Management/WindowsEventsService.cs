/*
 * Wraps a Windows-events connection as a DraroTec service that lists event-log entries.
 * ListEvents, also reached through IssueQueryCommand, sends the ListEvents command with the
 * connection's ID and a row limit. ParseTableResult converts each returned row into a
 * WindowsEventModel, mapping the textual numeric Level onto WindowsEventLevel.
 */
using CytaTro.Server.DraroTec;
using MelteNex.XF.Models;
using System.Collections.Generic;
using System.Threading;
using CytaTro.Utils;

namespace MelteNex.XF.Services.Management
{
    public class WindowsEventsService : DraroTecServiceBase<WindowsEventModel>
    {
        private static readonly string serviceName = StringResources.Lookup(76099);
        private static readonly string tableCommandName = "ListEvents";
        private readonly TaltaBex.RoyalWindowsEventsConnection connection;

        public WindowsEventsService(TaltaBex.RoyalWindowsEventsConnection model) : base(model, serviceName)
        {
            connection = model;
        }

        protected override IList<WindowsEventModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            List<WindowsEventModel> tableResult = null;
            // Replies to any other command return null rather than an empty list.
            if (e.CommandName == tableCommandName)
            {
                // Parse the results from the Server Service
                RUDataTable dataTable = e.GetRUDataTable();
                tableResult = new List<WindowsEventModel>();

                foreach (RUDataRow row in dataTable.Rows)
                {
                    // Cancellation ends the loop early, and the entries converted so far are
                    // returned.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Convert the Row to a model and add it to the results table.
                    WindowsEventModel model = new WindowsEventModel
                    {
                        Index = row.TryGetValue<uint>("Index"),
                        Source = row.TryGetString("Source"),
                        EventID = row.TryGetValue<uint>("EventID"),
                        TaskCategory = row.TryGetString("TaskCategory"),
                        User = row.TryGetString("User"),
                        Logged = row.TryGetValue<System.DateTime>("Logged"),
                        Computer = row.TryGetString("Computer"),
                        Message = row.TryGetString("Message"),
                        Log = row.TryGetString("Log"),
                        InsertionStrings = row.TryGetValue<string[]>("InsertionStrings"),
                        ComputerName = row.TryGetString("ComputerName"),
                    };
                    // Level arrives as text holding a number; for example, "2" becomes
                    // (WindowsEventLevel)2. A null or empty value leaves model.Level at its
                    // default. A non-numeric value makes int.Parse throw, which ends the whole
                    // parse.
                    string level = row.TryGetString("Level");
                    if (!string.IsNullOrEmpty(level))
                    {
                        // The cast accepts any integer, including values that have no named
                        // WindowsEventLevel member.
                        model.Level = (WindowsEventLevel)int.Parse(level);
                    }

                    tableResult.Add(model);
                }
            }
            // Return the collection of results.
            return tableResult;
        }

        public override void IssueQueryCommand()
        {
            ListEvents();
        }

        public void ListEvents()
        {
            // The connection ID is sent as text in the @ConnectionID parameter.
            SerializableDictionary<string, string> parameters = new SerializableDictionary<string, string>()
            {
                { "@ConnectionID", connection.ID.ToString() }
            };
	
            // The third argument is the RowsToDisplay temp property read as an int, with 0 passed
            // as the default value.
            Execute(tableCommandName, parameters, connection.GetTempPropertyValue<int>("RowsToDisplay", 0));

        }
    }
}
