/*
 * Code-behind for a flyout page; the constructor loads its layout from XAML.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public partial class AppFlyoutPage : FlyoutPage
    {
        public AppFlyoutPage()
        {
            InitializeComponent();
        }
    }
}
