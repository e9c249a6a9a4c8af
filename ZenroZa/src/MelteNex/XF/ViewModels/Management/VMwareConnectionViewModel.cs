/*
 * Shows the virtual machines of one VMware connection as a sorted grid and runs power and guest
 * actions on a selected machine. The constructor builds a VMwareService from the model, subscribes
 * to its QueryResponded event, creates the six action commands and finally calls Refresh. Each
 * command re-checks its predicate, asks for confirmation (except power-on), sets IsBusy and passes
 * the machine's Uid to the service. The response handler either replaces ListData or shows an
 * error toast, and clears IsBusy in both cases. Setting SelectedItem re-evaluates all six commands
 * so their enabled state follows the selection.
 */
using System;
using System.Linq;
using System.Text;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Services.Management;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    public class VMwareConnectionViewModel : DataGridViewModelBase<VMwareService, VMwareViewModel>
    {
        /// <summary>
        /// Set once in the constructor, which also builds the service from it.
        /// </summary>
        public RoyalVMwareConnection Model { get; private set; }

        public VMwareConnectionViewModel(RoyalVMwareConnection model)
        {
            Model = model;

            // The handler is attached before Refresh runs at the end of the constructor, so the
            // first query result is handled.
            service = new VMwareService(Model);
            service.QueryResponded += (sender, b) =>
            {
                // The cast assumes the service raises TableResultEventArgs<VMwareModel>; any other
                // args type throws InvalidCastException here.
                var e = (TableResultEventArgs<VMwareModel>)b;

                if (e.Table != null)
                {
                    // Rows are ordered by Name, and Id breaks ties. For example, two machines both
                    // named "web" appear in Id order, so equal names keep a predictable order
                    // across refreshes.
                    ListData = e.Table.Select(a => new VMwareViewModel(a)).OrderBy(a => a.Name).ThenBy(a => a.Id).ToList();
                }
                else
                {
                    // A null Table is treated as failure. With details "Login failed" and help
                    // "Check credentials", the toast text is those two strings on separate lines.
                    var message = e.ErrorDetails;

                    // Blank or whitespace-only help text is left out, so no trailing empty line
                    // appears.
                    if (!string.IsNullOrWhiteSpace(e.ErrorResolveHelp))
                    {
                        message += Environment.NewLine + e.ErrorResolveHelp;
                    }

                    ServiceLocator.ToastService.ShowError(e.ErrorCaption, message, ServiceLocator.DefaultToastOptions);
                }

                // Cleared after both success and error, which ends the busy state each command
                // sets before calling the service.
                IsBusy = false;
            };

            // Power-on is the only action without a confirmation dialog. The predicate is checked
            // again in the body because Execute can be called directly without consulting
            // CanExecute.
            PowerOnVMCommand = new ProVersionCommand<VMwareViewModel>(a =>
            {
                if (!CanExecutePowerOnVMCommand(a))
                {
                    return;
                }

                IsBusy = true;
                service.PowerOnVM(a.Uid);
            }, CanExecutePowerOnVMCommand);

            // The confirmation is awaited, and IsBusy is set only when the user accepts.
            // Cancelling leaves busy state and the machine untouched.
            PowerOffVMCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecutePowerOffVMCommand(a))
                {
                    return;
                }

                // The prompt names the machine by inserting a.Name into the localized confirmation
                // format string.
                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(Resources.Strings.VMware_Confirm_Title, string.Format(Resources.Strings.VMware_Action_PowerOff_Confirmation, a.Name), Resources.Strings.OK, Resources.Strings.Cancel)))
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

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(Resources.Strings.VMware_Confirm_Title, string.Format(Resources.Strings.VMware_Action_Suspend_Confirmation, a.Name), Resources.Strings.OK, Resources.Strings.Cancel)))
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

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(Resources.Strings.VMware_Confirm_Title, string.Format(Resources.Strings.VMware_Action_Reset_Confirmation, a.Name), Resources.Strings.OK, Resources.Strings.Cancel)))
                {
                    IsBusy = true;
                    service.ResetVM(a.Uid);
                }
            }, CanExecuteResetVMCommand);

            // Guest actions use the same confirm-then-call flow but are gated on GuestStatus
            // rather than Status.
            RestartGuestCommand = new ProVersionCommand<VMwareViewModel>(async a =>
            {
                if (!CanExecuteRestartGuestCommand(a))
                {
                    return;
                }

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(Resources.Strings.VMware_Confirm_Title, string.Format(Resources.Strings.VMware_Action_RestartGuest_Confirmation, a.Name), Resources.Strings.OK, Resources.Strings.Cancel)))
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

                if ((await ServiceLocator.DialogService.DisplayConfirmationAsync(Resources.Strings.VMware_Confirm_Title, string.Format(Resources.Strings.VMware_Action_ShutdownGuest_Confirmation, a.Name), Resources.Strings.OK, Resources.Strings.Cancel)))
                {
                    IsBusy = true;
                    service.ShutdownGuest(a.Uid);
                }
            }, CanExecuteShutdownGuestCommand);

            Refresh();
        }
        public override VMwareViewModel SelectedItem 
        { 
            get => base.SelectedItem; 
            // The base value is stored first, then ChangeCanExecute raises CanExecuteChanged on
            // every command. Without that, bound buttons would keep the enabled state from the
            // previous selection.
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
        /// Status is compared with localized resource text, so it must hold the display string in
        /// the current language for these checks to match. Power-on is allowed for any status other
        /// than powered on.
        /// </summary>
        private bool CanExecutePowerOnVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status != Resources.Strings.VMware_PowerState_poweredOn;
        }
        /// <summary>
        /// Allowed for every status except powered off, including suspended.
        /// </summary>
        private bool CanExecutePowerOffVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status != Resources.Strings.VMware_PowerState_poweredOff;
        }
        private bool CanExecuteSuspendVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status == Resources.Strings.VMware_PowerState_poweredOn;
        }
        private bool CanExecuteResetVMCommand(VMwareViewModel item)
        {
            return item != null && item.Status == Resources.Strings.VMware_PowerState_suspended;
        }
        /// <summary>
        /// Depends only on the guest state, not on the machine's power Status.
        /// </summary>
        private bool CanExecuteRestartGuestCommand(VMwareViewModel item)
        {
            return item != null && item.GuestStatus == Resources.Strings.VMware_GuestState_running;
        }
        private bool CanExecuteShutdownGuestCommand(VMwareViewModel item)
        {
            return item != null && item.GuestStatus == Resources.Strings.VMware_GuestState_shuttingDown;
        }

        /// <summary>
        /// Builds one "label: value\n" line per property, such as "Name: web01\n". Some labels are
        /// localized resource strings and others are fixed English property names. A null property
        /// gives an empty value after the colon, because AppendFormat writes null as an empty
        /// string.
        /// </summary>
        protected override void Copy(VMwareViewModel instance)
        {
            var r = new StringBuilder();

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_Name, instance.Name);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_ComputerName, instance.Host);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_GuestState, instance.GuestStatus);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_GuestIpAddress, instance.Ip);

            r.AppendFormat("{0}: {1}\n", "GuestId", instance.GuestId);

            r.AppendFormat("{0}: {1}\n", "Uid", instance.Uid);

            r.AppendFormat("{0}: {1}\n", "GuestAction", instance.GuestAction);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_GuestFullName, instance.GuestOperatingSystem);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_UUID, instance.InstanceUuid);

            r.AppendFormat("{0}: {1}\n", "MemoryUuid", instance.MemoryUuid);

            r.AppendFormat("{0}: {1}\n", "MemoryAcceleratedGuests", instance.MemoryAcceleratedGuests);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_GuestMemoryUsage, instance.MemoryConsumed);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_HostMemoryUsage, instance.MemoryHost);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_PowerState, instance.Status);

            r.AppendFormat("{0}: {1}\n", "Configuration", instance.Configuration);

            r.AppendFormat("{0}: {1}\n", "EvcMode", instance.EvcMode);

            r.AppendFormat("{0}: {1}\n", "DasProtected", instance.DasProtected);

            // Copied as the raw seconds count, so one hour appears as 3600.
            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_Uptime, instance.UptimeSeconds);

            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_Notes, instance.Notes);

            r.AppendFormat("{0}: {1}\n", "CustomValues", instance.CustomValues);

            r.AppendFormat("{0}: {1}\n", "ManagedBy", instance.ManagedBy);

            r.AppendFormat("{0}: {1}\n", "Template", instance.Template);

            r.AppendFormat("{0}: {1}\n", "Folder", instance.Folder);

            r.AppendFormat("{0}: {1}\n", "ResourcePool", instance.ResourcePool);

            // The Id shown in the grid and used to break sort ties goes last.
            r.AppendFormat("{0}: {1}\n", Resources.Strings.VMware_Column_MoRef, instance.Id);

            // The returned task is not awaited, so Copy returns before the clipboard write
            // completes.
            Clipboard.SetTextAsync(r.ToString());
        }
    }
}
