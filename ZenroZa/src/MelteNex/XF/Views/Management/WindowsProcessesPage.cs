using System.Net.NetworkInformation;
using MelteNex.XF.Views.Controls;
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
