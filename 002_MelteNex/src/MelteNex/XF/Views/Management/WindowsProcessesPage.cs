using System.Net.NetworkInformation;
using MelteNex.XF.API.Management;
using MelteNex.XF.I18n;
using MelteNex.XF.Models.Resources.Management;
using MelteNex.XF.Utils;
using MelteNex.XF.Views.Controls;
using MelteNex.XF.Views.Resources.Protocols.SSH;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class WindowsProcessesPage : GridPage
  {
    /// <summary>
    /// _grid is assigned by InitializeComponent and is null before it runs.
    /// </summary>
    public override DataGrid Grid => _grid;
    public WindowsProcessesPage()
    {
      InitializeComponent();

      // Must follow InitializeComponent, which fills the XAML-declared toolbar items.
      InitializeToolbarItems();
    }
  }
}
