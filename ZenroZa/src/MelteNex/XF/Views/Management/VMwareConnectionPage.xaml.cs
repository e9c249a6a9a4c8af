/*
 * A Xamarin.Forms page, compiled from XAML, that shows a data grid and hands that grid to its
 * GridPage base through the overridden Grid property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Management;
using MelteNex.XF.Views.Controls;
using MelteNex.XF.Services;
using Rg.Plugins.Popup.Extensions;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMwareConnectionPage : GridPage
    {

        #region UI-Elements
        public override DataGrid Grid
        {
            get { return this._grid; }
        }
        #endregion
        public VMwareConnectionPage()
        {
            InitializeComponent();
            // Called after InitializeComponent, so the page's XAML content is already built when
            // the toolbar setup runs.
            InitializeToolbarItems();
        }
      
    }
}
