using System;
using System.Linq;
using System.Text;
using TaltaBex;
using MelteNex.XF.Data.ViewModels.Management;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Services.Management;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    /// <summary>
    /// Lists the VMs of one VMware connection and runs power and guest actions on the selected VM
    /// through a single VMwareService.
    /// </summary>
    public class VMwareConnectionViewModel : DataGridViewModelBase<VMwareService, VMwareViewModel>
    {
        public RoyalVMwareConnection Model { get; private set; }

        public VMwareConnectionViewModel(RoyalVMwareConnection model)
        {
            Model = model;

            service = new VMwareService(Model);
            // This handler is the only place that clears IsBusy. Every action sets IsBusy to true
            // and relies on the service raising QueryResponded afterwards. The cast assumes the
            // service always passes TableResultEventArgs<VMwareModel>; any other argument type
            // throws InvalidCastException.
            service.QueryResponded += (sender, b) =>
            {
                var e = (TableResultEventArgs<VMwareModel>)b;

                if (e.Table != null)
                {
                    // The whole list is replaced on each response. Sorting by Name, then Id, keeps
                    // machines with equal names in a fixed order between refreshes.
                    ListData = e.Table.Select(a => new VMwareViewModel(a)).OrderBy(a => a.Name).ThenBy(a => a.Id).ToList();
                }
                else
                {
                    // A null Table counts as a failure. The exception text, when present, goes on
                    // its own line below the message, e.g. "Timeout" + newline + "Socket closed".
                    var message = e.Message;

                    if (!string.IsNullOrWhiteSpace(e.ExceptionMessage))
                    {
                        message += Environment.NewLine + e.ExceptionMessage;
                    }

                    ServiceLocator.ToastService.ShowError(e.Title, message, ServiceLocator.DefaultToastOptions);
                }

                IsBusy = false;
            };

            PowerOnVMCommand = new ProVersionCommand<VMwareViewModel>(a =>
            {
                // The bound CanExecute may not be consulted before Execute runs. Re-checking here
                // keeps a null or ineligible item from reaching the service.
                if (!CanExecutePowerOnVMCommand(a))
                {
                    return;
                }

                IsBusy = true;
                service.PowerOnVM(a.Uid);
            }, CanExecutePowerOnVMCommand);

            PowerOffVMCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecutePowerOffVMCommand(a))
                {
                    return;
                }

                // IsBusy is set only after the user confirms. Cancelling sends nothing, and the
                // busy state is left as it was.
                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(TaltaBex.Properties.Resources.TitleVMwareDialog, TaltaBex.Properties.Resources.QuestionPowerOffVM, Properties.Resources.ButtonProceed, Properties.Resources.ButtonCancel)))
                {
                    IsBusy = true;
                    service.PowerOffVM(a.Uid);
                }
            }, CanExecutePowerOffVMCommand);

            SuspendVMCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecuteSuspendVMCommand(a))
                {
                    return;
                }

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(TaltaBex.Properties.Resources.TitleVMwareDialog, TaltaBex.Properties.Resources.QuestionSuspendVM, Properties.Resources.ButtonProceed, Properties.Resources.ButtonCancel)))
                {
                    IsBusy = true;
                    service.SuspendVM(a.Uid);
                }
            }, CanExecuteSuspendVMCommand);

            ResetVMCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecuteResetVMCommand(a))
                {
                    return;
                }

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(TaltaBex.Properties.Resources.TitleVMwareDialog, TaltaBex.Properties.Resources.QuestionResetVM, Properties.Resources.ButtonProceed, Properties.Resources.ButtonCancel)))
                {
                    IsBusy = true;
                    service.ResetVM(a.Uid);
                }
            }, CanExecuteResetVMCommand);

            RestartGuestCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecuteRestartGuestCommand(a))
                {
                    return;
                }

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(TaltaBex.Properties.Resources.TitleVMwareDialog, TaltaBex.Properties.Resources.QuestionRestartGuest, Properties.Resources.ButtonProceed, Properties.Resources.ButtonCancel)))
                {
                    IsBusy = true;
                    service.RestartGuest(a.Uid);
                }
            }, CanExecuteRestartGuestCommand);

            ShutdownGuestCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecuteShutdownGuestCommand(a))
                {
                    return;
                }

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(TaltaBex.Properties.Resources.TitleVMwareDialog, TaltaBex.Properties.Resources.QuestionShutdownGuest, Properties.Resources.ButtonProceed, Properties.Resources.ButtonCancel)))
                {
                    IsBusy = true;
                    service.ShutdownGuest(a.Uid);
                }
            }, CanExecuteShutdownGuestCommand);

            // Refresh runs last, so the handler and all commands exist before the first response
            // can arrive.
            Refresh();
        }
        /// <summary>
        /// Each command's enabled state depends on the selected item's Status or GuestStatus. So
        /// every selection change must re-query all six commands, and a new command needs its own
        /// ChangeCanExecute call here.
        /// </summary>
        public override VMwareViewModel SelectedItem 
        { 
            get => base.SelectedItem; 
            set
            {
                base.SelectedItem = value;

                PowerOnVMCommand.ChangeCanExecute();
                PowerOffVMCommand.ChangeCanExecute();
                SuspendVMCommand.ChangeCanExecute();
                ResetVMCommand.ChangeCanExecute();
                RestartGuestCommand.ChangeCanExecute();
                ShutdownGuestCommand.ChangeCanExecute();
            } 
        }
        public Command PowerOnVMCommand { get; set; }
        public Command PowerOffVMCommand { get; set; }
        public Command SuspendVMCommand { get; set; }
        public Command ResetVMCommand { get; set; }
        public Command RestartGuestCommand { get; set; }
        public Command ShutdownGuestCommand { get; set; }
        /// <summary>
        /// Status and GuestStatus are matched against localized resource strings with ordinal,
        /// case-sensitive equality. They must come from the same resources, or these checks never
        /// match. Power on stays enabled for every status other than powered on, suspended
        /// included.
        /// </summary>
        private bool CanExecutePowerOnVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status != TaltaBex.Properties.Resources.MessagePoweredOn;
        }
        private bool CanExecutePowerOffVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status != TaltaBex.Properties.Resources.MessagePoweredOff;
        }
        /// <summary>
        /// Suspend is offered only while the machine is powered on.
        /// </summary>
        private bool CanExecuteSuspendVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status == TaltaBex.Properties.Resources.MessagePoweredOn;
        }
        /// <summary>
        /// Reset is offered only when Status equals the suspended message.
        /// </summary>
        private bool CanExecuteResetVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status == TaltaBex.Properties.Resources.MessageSuspended;
        }
        /// <summary>
        /// Guest actions depend on GuestStatus alone, not on the machine's power Status.
        /// </summary>
        private bool CanExecuteRestartGuestCommand(VMwareViewModel item)
        {
            return item != null && item.GuestStatus == TaltaBex.Properties.Resources.MessageRunning;
        }
        private bool CanExecuteShutdownGuestCommand(VMwareViewModel item)
        {
            return item != null && item.GuestStatus == TaltaBex.Properties.Resources.MessageGuestShutdown;
        }

        /// <summary>
        /// Writes one "Label: value" line per field, each ending in "\n". A null value leaves
        /// nothing after the colon. Id is written under the ShortId label. A null instance throws
        /// before the clipboard is touched.
        /// </summary>
        protected override void Copy(VMwareViewModel instance)
        {
            var r = new StringBuilder();

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Name, instance.Name);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Host, instance.Host);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.GuestStatus, instance.GuestStatus);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Ip, instance.Ip);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.GuestId, instance.GuestId);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Uid, instance.Uid);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.GuestAction, instance.GuestAction);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.GuestOperatingSystem, instance.GuestOperatingSystem);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.InstanceUuid, instance.InstanceUuid);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.MemoryUuid, instance.MemoryUuid);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.MemoryAcceleratedGuests, instance.MemoryAcceleratedGuests);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.MemoryConsumed, instance.MemoryConsumed);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.MemoryHost, instance.MemoryHost);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Status, instance.Status);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Configuration, instance.Configuration);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.EvcMode, instance.EvcMode);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.DasProtected, instance.DasProtected);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.UptimeSeconds, instance.UptimeSeconds);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Notes, instance.Notes);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.CustomValues, instance.CustomValues);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.ManagedBy, instance.ManagedBy);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Template, instance.Template);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.Folder, instance.Folder);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.ResourcePool, instance.ResourcePool);

            r.AppendFormat("{0}: {1}\n", VMwareViewResources.ShortId, instance.Id);

            Clipboard.SetTextAsync(r.ToString());
        }
    }
}
