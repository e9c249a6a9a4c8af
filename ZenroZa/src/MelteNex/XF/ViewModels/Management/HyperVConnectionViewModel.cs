/*
 * Lists the Hyper-V virtual machines of one connection model in a grid and offers start, stop,
 * save-state and pause actions on the selected row. The constructor builds the service, attaches
 * the response handler, pairs each command with an action and a predicate that reads the row's
 * State text, and then calls Refresh. Each action sets IsBusy and sends a request through the
 * service. IsBusy stays set until the service raises QueryResponded, whose handler either replaces
 * ListData with sorted rows or reports the error. Changing SelectedItem re-evaluates all four
 * commands, so bound controls follow the chosen machine's state.
 */
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    using System;
    using System.Linq;
    using System.Text;
    using Helpers;
    using Newtonsoft.Json;
    using TaltaBex;
    using Services;
    using Services.Management;

    public class HyperVConnectionViewModel : DataGridViewModelBase<HyperVService, HyperVViewModel>
    {
        private Command startInstanceCommand;
        private Command stopInstanceCommand;
        private Command saveStateOfInstanceCommand;
        private Command pauseInstanceCommand;

        public RoyalHyperVConnection Model { get; private set; }

        /// <summary>
        /// The base property is set first so that the predicates see the new row when each
        /// ChangeCanExecute makes bound controls query them again.
        /// </summary>
        public override HyperVViewModel SelectedItem
        {
            get
            {
                return base.SelectedItem;
            }

            set
            {
                base.SelectedItem = value;
                SaveStateOfInstanceCommand.ChangeCanExecute();
                StartInstanceCommand.ChangeCanExecute();
                StopInstanceCommand.ChangeCanExecute();
                PauseInstanceCommand.ChangeCanExecute();
            }
        }

        public Command StartInstanceCommand
        {
            get => startInstanceCommand;
            set => startInstanceCommand = value;
        }

        public Command StopInstanceCommand
        {
            get => stopInstanceCommand;
            set => stopInstanceCommand = value;
        }

        public Command SaveStateOfInstanceCommand
        {
            get => saveStateOfInstanceCommand;
            set => saveStateOfInstanceCommand = value;
        }

        public Command PauseInstanceCommand
        {
            get => pauseInstanceCommand;
            set => pauseInstanceCommand = value;
        }

        /// <summary>
        /// The handler is attached before Refresh so that the response to the first query has a
        /// listener.
        /// </summary>
        public HyperVConnectionViewModel(RoyalHyperVConnection model)
        {
            Model = model;
            service = new HyperVService(Model);
            service.QueryResponded += Svc_QueryResponded;
            StartInstanceCommand = new ProVersionCommand<HyperVViewModel>(StartInstance, CanStartInstance);
            StopInstanceCommand = new ProVersionCommand<HyperVViewModel>(StopInstance, CanStopInstance);
            SaveStateOfInstanceCommand = new ProVersionCommand<HyperVViewModel>(SaveStateOfInstance, CanSaveStateOfInstance);
            PauseInstanceCommand = new ProVersionCommand<HyperVViewModel>(PauseInstance, CanPauseInstance);
            Refresh();
        }

        private void Svc_QueryResponded(object sender, TableResultEventArgsBase e)
        {
            // The cast assumes the service raises only HyperV table results; any other args type
            // throws InvalidCastException here.
            var tableArgs = (TableResultEventArgs<MelteNex.XF.Models.HyperVModel>)e;
            if (tableArgs.Table != null)
            {
                // Rows are sorted by Name and then by ComputerName, so two machines named "web" on
                // hosts "b" and "a" appear as "web"/"a" first, then "web"/"b".
                ListData = tableArgs.Table.Select(a => new HyperVViewModel(a)).OrderBy(a => a.Name).ThenBy(a => a.ComputerName).ToList();
            }
            else
            {
                // A null Table marks a failure; the message is the caption, with ": " and the
                // details appended only when the details are not blank.
                string msg = e.ErrorCaption;
                if (!string.IsNullOrWhiteSpace(e.ErrorDetails))
                {
                    msg += ": " + e.ErrorDetails;
                }

                DependencyService.Get<IAppCenterService>().TrackError(e.Exception, msg, RUConfig.GuidStrAnonymized());
            }

            // Cleared on both the success and the error path, which ends the busy state that
            // Refresh or an action started.
            IsBusy = false;
        }

        /// <summary>
        /// The checks are exact, case-sensitive string matches. Start is allowed from "Off",
        /// "Paused" or "Save", and a null row yields false because null equals none of them.
        /// </summary>
        private bool CanStartInstance(HyperVViewModel a) => a?.State == "Off" || a?.State == "Paused" || a?.State == "Save";

        /// <summary>
        /// Execute can be reached without a CanExecute check, so the predicate is applied again;
        /// this also rules out a null row before VMID is read.
        /// </summary>
        private void StartInstance(HyperVViewModel a)
        {
            if (!CanStartInstance(a))
            {
                return;
            }

            IsBusy = true;
            service.StartInstance(a.VMID);
        }

        private bool CanStopInstance(HyperVViewModel a) => a?.State == "Running" || a?.State == "Paused";

        /// <summary>
        /// Stopping asks for confirmation with the machine's name first; if the user declines,
        /// nothing changes and IsBusy is not set.
        /// </summary>
        private async void StopInstance(HyperVViewModel a)
        {
            if (!CanStopInstance(a))
            {
                return;
            }

            if (await Core.Dialogs.DialogService.ConfirmAsync(Resources.Strings.HyperV_Confirm_Title, string.Format(Resources.Strings.HyperV_Action_Shutdown_Confirmation, a.Name)))
            {
                IsBusy = true;
                service?.StopInstance(a?.VMID);
            }
        }

        /// <summary>
        /// Save-state and pause are both allowed only for a machine in the "Running" state.
        /// </summary>
        private bool CanSaveStateOfInstance(HyperVViewModel a) => a?.State == "Running";

        private async void SaveStateOfInstance(HyperVViewModel a)
        {
            if (!CanSaveStateOfInstance(a))
            {
                return;
            }

            if (await Core.Dialogs.DialogService.ConfirmAsync(Resources.Strings.HyperV_Confirm_Title, string.Format(Resources.Strings.HyperV_Action_SaveState_Confirmation, a.Name)))
            {
                IsBusy = true;
                service?.SaveStateOfInstance(a?.VMID);
            }
        }

        private bool CanPauseInstance(HyperVViewModel a) => a?.State == "Running";

        private void PauseInstance(HyperVViewModel a)
        {
            if (!CanPauseInstance(a))
            {
                return;
            }

            IsBusy = true;
            service.PauseInstance(a.VMID);
        }

        /// <summary>
        /// Each line is a localized label left-aligned and padded to 15 characters, followed by the
        /// value and a newline. For example, "State" becomes "State" plus ten spaces plus
        /// "Running". Null values print as empty text, and a label longer than 15 characters is not
        /// cut.
        /// </summary>
        protected override void Copy(HyperVViewModel virtualMachine)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_Name, virtualMachine?.Name);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_State, virtualMachine?.State);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_StateValue, virtualMachine?.StateValue);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_Health, virtualMachine?.Health);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_OperationalStatus, virtualMachine?.OperationalStatus);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_Uptime, virtualMachine?.Uptime);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_LastStateChange, virtualMachine?.LastStateChange);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_LastConfigChange, virtualMachine?.LastConfigChange);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_InstallDate, virtualMachine?.InstallDate);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_ProcessID, virtualMachine?.ProcessID);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_VMID, virtualMachine?.VMID);
            sb.AppendFormat("{0,-15}{1}\n", Resources.Strings.HyperV_Column_ComputerName, virtualMachine?.ComputerName);
            Xamarin.Essentials.Clipboard.SetTextAsync(sb.ToString());
        }
    }
}
