using System.Linq;
using System.Text;
using MelteNex.XF.Models;
using MelteNex.XF.Services.Management;
using TaltaBex;
using Xamarin.Essentials;

namespace MelteNex.XF.ViewModels.Management
{
    public class WindowsEventsViewModel : DataGridViewModelBase<WindowsEventsService, WindowsEventViewModel>
    {
        public RoyalWindowsEventsConnection Model { get; private set; }

        public WindowsEventsViewModel(RoyalWindowsEventsConnection model)
        {
            Model = model;
            service = new WindowsEventsService(Model);

            service.QueryResponded += (sender, b) =>
            {
                var e = (TableResultEventArgs<WindowsEventModel>)b;
                if (e.Table != null)
                {
                    ListData = e.Table.Select(a => new WindowsEventViewModel(a)).OrderByDescending(a => a.Logged).ThenByDescending(a => a.Index).ToList();
                }
                else
                {
                    App.MainApplication.PlatformServices.ShowAlert(e.ErrorDetails, e.ErrorCaption, Resources.Strings.OK);
                }
                IsBusy = false;
            };

            Refresh();
        }

        protected override void Copy(WindowsEventViewModel data)
        {
            var sb = new StringBuilder();
            sb.AppendLine(data.Logged + " " + data.Level + " " + data.Source + " " + data.EventID);
            sb.AppendLine(data.Message);
            Clipboard.SetTextAsync(sb.ToString());
        }
    }
}
