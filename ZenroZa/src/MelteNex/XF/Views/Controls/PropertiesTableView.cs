using System;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class PropertiesTableView : TableView
    {
        public event EventHandler OnRefresh;

        public PropertiesTableView()
        {
            Intent = TableIntent.Data;
            HasUnevenRows = true;
        }

        /// <summary>
        /// Asks the platform view to lay the rows out again after cells changed size.
        /// </summary>
        public void ForceUpdateSize()
        {
            OnRefresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
