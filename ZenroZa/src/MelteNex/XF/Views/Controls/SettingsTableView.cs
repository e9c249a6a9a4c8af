using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class SettingsTableView : CustomTableView
    {
        public SettingsTableView()
        {
            HasUnevenRows = true;
        }

        /// <summary>
        /// Shows the text as a last, inactive row of the section at the index.
        /// </summary>
        public void AddDescription(int section, string description)
        {
            if (Root != null && section >= 0 && section < Root.Count)
                Root[section].Add(new TextCell { Detail = description, IsEnabled = false });
        }
    }
}
