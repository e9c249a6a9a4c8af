/*
 * TableView subclass that adds a ShowSeperators flag, true by default; this class stores the flag
 * but never reads it.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class CustomTableView : TableView
    {
        bool _showSeperators = true;
        public bool ShowSeperators
        {
            get
            {
                return _showSeperators;
            }
            set
            {
                _showSeperators = value;
            }
        }
        public CustomTableView()
        {
        }
    }
}
