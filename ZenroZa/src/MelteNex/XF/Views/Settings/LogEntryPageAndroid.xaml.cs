/*
 * Shows the details of one log entry as a table of labelled, copyable text rows. The constructor
 * sets up the page and then its toolbar items. Each time the binding context changes, the page
 * first cuts the table section back to its first five rows. If the new context is a
 * LogEntryViewModel, it then adds one row for each of its string properties that has a value, in a
 * fixed order. The ObjectId row is also left out when it holds the empty Guid.
 */
using System;
using MelteNex.XF.ViewModels.Settings;
using MelteNex.XF.Views.Controls;

namespace MelteNex.XF.Views.Settings
{
    public partial class LogEntryPageAndroid : NavigatableDetailsPage
    {
        /// <summary>
        /// Computed once. The ObjectId row is skipped only when the id string matches this text
        /// exactly, so the empty Guid written in any other form would still get a row.
        /// </summary>
        private static readonly string EmptyGuid = Guid.Empty.ToString();

        /// <summary>
        /// The table section is filled in OnBindingContextChanged, not here, so a freshly built
        /// page shows only its first five rows until a context is set.
        /// </summary>
        public LogEntryPageAndroid()
        {
            InitializeComponent();

            this.InitializeToolbarItems();
        }

        /// <summary>
        /// Runs on every context change, so the rows added below are rebuilt each time instead of
        /// being added on top of the previous entry's rows.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // remove rows added for the previous log entry
            while (this.tableSection.Count > 5)
            {
                // Removing at index 5 again and again shifts each later row down into that slot;
                // with 9 rows, four removals leave indexes 0 to 4.
                this.tableSection.RemoveAt(5);
            }

            // Trimming happens before this check, so a null or other-typed context still clears
            // the previous entry's extra rows.
            if (BindingContext is not LogEntryViewModel lem)
            {
                return;
            }

            // add values of current log entry
            if (!string.IsNullOrEmpty(lem.LogObject))
            {
                // Each cell gets the same string as its display text and its clipboard text, so
                // copying gives exactly what is shown.
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogObject, Text = lem.LogObject, ClipboardText = lem.LogObject });
            }

            if (!string.IsNullOrEmpty(lem.LogObjectFullName))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogObjectFullName, Text = lem.LogObjectFullName, ClipboardText = lem.LogObjectFullName });
            }

            // Besides being empty, an id equal to the empty Guid text is treated as having no
            // object and gets no row.
            if (!string.IsNullOrEmpty(lem.ObjectId) && lem.ObjectId != EmptyGuid)
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ObjectId, Text = lem.ObjectId, ClipboardText = lem.ObjectId });
            }

            if (!string.IsNullOrEmpty(lem.DocumentId))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.DocumentId, Text = lem.DocumentId, ClipboardText = lem.DocumentId });
            }

            if (!string.IsNullOrEmpty(lem.TemplateRef))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogObjectTemplateReference, Text = lem.TemplateRef, ClipboardText = lem.TemplateRef });
            }

            if (!string.IsNullOrEmpty(lem.EventType))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogEventType, Text = lem.EventType, ClipboardText = lem.EventType });
            }

            if (!string.IsNullOrEmpty(lem.Account))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogAccount, Text = lem.Account, ClipboardText = lem.Account });
            }

            if (!string.IsNullOrEmpty(lem.Processor))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.LogProcessor, Text = lem.Processor, ClipboardText = lem.Processor });
            }

            if (!string.IsNullOrEmpty(lem.Version))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.Version, Text = lem.Version, ClipboardText = lem.Version });
            }

            // Rows appear in the order these checks run, so client details always come after the
            // event fields and before the server fields.
            if (!string.IsNullOrEmpty(lem.ClientMachineId))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ClientMachineId, Text = lem.ClientMachineId, ClipboardText = lem.ClientMachineId });
            }

            if (!string.IsNullOrEmpty(lem.ClientMachineName))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ClientMachineName, Text = lem.ClientMachineName, ClipboardText = lem.ClientMachineName });
            }

            if (!string.IsNullOrEmpty(lem.ClientIPEndpoint))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ClientMachineIPEndpoint, Text = lem.ClientIPEndpoint, ClipboardText = lem.ClientIPEndpoint });
            }

            if (!string.IsNullOrEmpty(lem.ServerName))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ServerName, Text = lem.ServerName, ClipboardText = lem.ServerName });
            }

            if (!string.IsNullOrEmpty(lem.ServerLocalMachineName))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ServerLocalMachineName, Text = lem.ServerLocalMachineName, ClipboardText = lem.ServerLocalMachineName });
            }

            // The last optional row. Because empty values are skipped, a sparse entry may add only
            // a few rows or none after the first five.
            if (!string.IsNullOrEmpty(lem.ServerMachineName))
            {
                this.tableSection.Add(new Cells.TextPropertyCell { Label = AppResources.ServerMachineName, Text = lem.ServerMachineName, ClipboardText = lem.ServerMachineName });
            }
        }
    }
}
