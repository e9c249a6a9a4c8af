/*
 * Builds a details page from its XAML markup, then sets up toolbar items when constructed.
 */
using MelteNex.XF.Extensions;
using MelteNex.XF.Interfaces;
using MelteNex.XF.ViewModels.Settings;
using MelteNex.XF.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace MelteNex.XF.Views.Settings
{
	public partial class LogEntryPageIOS : NavigatableDetailsPage
	{
		public LogEntryPageIOS()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the XAML-built page exists first.
			InitializeToolbarItems();
		}
	}
}
