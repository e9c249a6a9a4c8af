/*
 * Gives the GridPage base this page's dataGrid field through the Grid override, and builds the
 * page's components, then its toolbar items, on construction.
 */
namespace MelteNex.XF.Views.Settings {
    
    
    public partial class LogPage : MelteNex.XF.Views.Controls.GridPage {
        
        public override global::MelteNex.XF.Views.Controls.DataGrid Grid {
            get {
                return this.dataGrid;
            }
        }
        
        public LogPage() {
            InitializeComponent();
            InitializeToolbarItems();
        }
    }
}
