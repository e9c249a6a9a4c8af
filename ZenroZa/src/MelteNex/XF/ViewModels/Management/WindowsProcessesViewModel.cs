using System.Linq;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Services.Management;
using TaltaBex;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    public class WindowsProcessesViewModel : DataGridViewModelBase<WindowsProcessesService, WindowsProcessViewModel>
    {
        public RoyalWindowsProcessesConnection Model { get; private set; }

        public Command KillProcessCommand { get; set; }

        public override WindowsProcessViewModel SelectedItem
        {
            get => base.SelectedItem;
            set
            {
                base.SelectedItem = value;
                KillProcessCommand.ChangeCanExecute();
            }
        }

        public WindowsProcessesViewModel(RoyalWindowsProcessesConnection model)
        {
            Model = model;
            service = new WindowsProcessesService(Model);

            service.QueryResponded += (sender, b) =>
            {
                var e = (TableResultEventArgs<WindowsProcessModel>)b;
                if (e.Table != null)
                {
                    ListData = e.Table.Select(a => new WindowsProcessViewModel(a)).OrderBy(a => a.Name).ThenBy(a => a.Id).ToList();
                }
                else
                {
                    App.MainApplication.PlatformServices.ShowAlert(e.ErrorDetails, e.ErrorCaption, Resources.Strings.OK);
                }
                IsBusy = false;
            };

            KillProcessCommand = new ProVersionCommand<WindowsProcessViewModel>(async a =>
            {
                if (a != null && await App.MainApplication.PlatformServices.ShowAlertAsync(Resources.Strings.WindowsProcesses_Confirm_Title, string.Format(Resources.Strings.WindowsProcesses_Action_TerminateProcess_Confirmation, a.Name), Resources.Strings.Yes, Resources.Strings.No))
                {
                    IsBusy = true;
                    service.TerminateProcess(a.ComputerName, a.Handle);
                }
            }, a => a != null);

            Refresh();
        }

        protected override void Copy(WindowsProcessViewModel data)
        {
            Clipboard.SetTextAsync(string.Join("\t", data.Id, data.Name, data.Memory, data.ComputerName));
        }
    }
}
