/*
 * Page whose XAML markup is compiled ahead of time; the constructor loads that markup first, then
 * runs the toolbar initialization step.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelteNex.XF.Views.Controls;


namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TerminalServiceDetailsAndroid : NavigatableDetailsPage
    {
		public TerminalServiceDetailsAndroid ()
		{
			InitializeComponent ();
            InitializeToolbarItems();
		}
	}
}
