/*
 * Constructs a details page derived from NavigatableDetailsPage, building its markup-declared
 * layout when the page is created.
 */
using System.Diagnostics;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using MelteNex.XF.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models.IOMgmt;
using MelteNex.XF.Views.Popups;
using MelteNex.XF.Helpers.XFControls;
using MelteNex.XF.Models;
using MelteNex.XF.Models.IOMgmt.Processes;
using MelteNex.Core.Extensions;
using MelteNex.XF.Views.Controls;
using Syncfusion.SfDataGrid.XForms;
using Switch = MelteNex.XF.Helpers.XFControls.Switch;

namespace MelteNex.XF.Views.Management
{
	public partial class WindowsProcessDetailsIOS : NavigatableDetailsPage
	{
		public WindowsProcessDetailsIOS ()
		{
			// Code added to this constructor that uses controls declared in the markup must follow
			// this call, because it creates them and assigns their fields.
			InitializeComponent ();
		}
	}
}
