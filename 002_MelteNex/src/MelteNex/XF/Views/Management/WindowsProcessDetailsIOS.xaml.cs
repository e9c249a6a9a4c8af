using MelteNex.Tools.SystemUtils.Processes;
using MelteNex.XF.Models.Management;
using MelteNex.XF.Services.Management;
using MelteNex.XF.Services.Resources;
using MelteNex.XF.Views.Controls;
using MelteNex.XF.Views.Content;
using Xamarin.Forms;
using static MelteNex.XF.Types.ToolbarItemEnums;

namespace MelteNex.XF.Views.Management
{
    public partial class WindowsProcessDetailsIOS : NavigatableDetailsPage
    {
        public WindowsProcessDetailsIOS()
        {
            // Loads the XAML layout; elements named in markup stay null until this call has run.
            InitializeComponent();
            InitializeToolbarItems();
        }
    }
}
