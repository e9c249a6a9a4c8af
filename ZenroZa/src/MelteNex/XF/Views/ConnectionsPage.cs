using System.Linq;
using System.Threading.Tasks;
using MelteNex.XF.Connections;

namespace MelteNex.XF.Views
{
	/// <summary>
	/// The connection shown on top of the detail navigation; null before the main page exists.
	/// </summary>
	public class ConnectionsPage
	{
		public static ConnectionsPage ViewModel => App.CurrentMasterDetailPage == null ? null : new ConnectionsPage();

		private static Xamarin.Forms.INavigation Detail => App.CurrentMasterDetailPage.Detail.Navigation;

		public ConnectionViewModel CurrentConnection => Detail.NavigationStack.LastOrDefault()?.BindingContext as ConnectionViewModel;

		public Task Disconnect() => Detail.PopAsync();
	}
}
