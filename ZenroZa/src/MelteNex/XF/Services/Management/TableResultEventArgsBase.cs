/*
 * Carries one query's outcome to QueryResponded listeners: error caption, details, help and
 * exception in the base, plus the result as an RUDataTable or a typed list under the same Table
 * name.
 */
using CytaTro.Utils;

namespace MelteNex.XF.Services.Management
{
    public class TableResultEventArgsBase
    {
        private string errorCaption;
        private string errorDetails;
        private string errorResolveHelp;

        public string ErrorCaption { get => this.errorCaption; set => this.errorCaption = value; }

        public string ErrorDetails { get => this.errorDetails; set => this.errorDetails = value; }

        public string ErrorResolveHelp { get => this.errorResolveHelp; set => this.errorResolveHelp = value; }

        /// <summary>
        /// Set by DraroTecServiceBase for every failed or unreadable response; stays null on
        /// success.
        /// </summary>
        public System.Exception Exception { get; set; }
    }

    public class TableResultEventArgs : TableResultEventArgsBase
    {
        private RUDataTable table;

        public RUDataTable Table { get => this.table; set => this.table = value; }
    }

    public class TableResultEventArgs<T> : TableResultEventArgsBase
    {
        private System.Collections.Generic.IList<T> items;

        public System.Collections.Generic.IList<T> Table { get => this.items; set => this.items = value; }
    }
}
