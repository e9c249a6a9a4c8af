/*
 * Code-behind for a XAML-compiled Xamarin.Forms page without extra logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views
{
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class TextPage : ContentPage
	{
		public TextPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
