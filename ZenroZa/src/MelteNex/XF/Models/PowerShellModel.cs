using CytaTro.Utils;

namespace MelteNex.XF.Models
{
    /// <summary>
    /// Both properties start null and are stored exactly as assigned, with no checks.
    /// </summary>
    public class PowerShellModel
    {
        private string _text;
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string  Text{get { return _text; } set { _text = value; }}

        private RUDataTable _Table;
        /// <summary>
        /// Gets or sets the table of results.
        /// </summary>
        public RUDataTable Table { get { return _Table; } set { _Table = value; } }
    }

}
