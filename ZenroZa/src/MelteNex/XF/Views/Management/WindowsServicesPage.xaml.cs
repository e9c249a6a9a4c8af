/*
 * XAML page code-behind that hands its named data grid to GridPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MelteNex.XF.Views.Controls;

namespace MelteNex.XF.Views.Management
{
	public partial class WindowsServicesPage : GridPage
	{
		/// <summary>
		/// grid stays null until InitializeComponent assigns it.
		/// </summary>
		public override DataGrid Grid => grid;

		public WindowsServicesPage()
		{
			InitializeComponent();
			InitializeToolbarItems();
		}
	}
}
