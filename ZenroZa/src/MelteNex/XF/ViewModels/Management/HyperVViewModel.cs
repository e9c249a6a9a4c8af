/*
 * Holds a flat copy of one Hyper-V virtual machine's fields, taken from a HyperVModel, and serves
 * as a row in the machine grid. The constructor copies every field once. The setters only store
 * their values and do not raise change notifications, so replacing a value later does not refresh
 * the bound views by itself. The connection view model sorts rows by Name and ComputerName. It
 * gates its commands on State and sends VMID to the service.
 */
using System;
using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
    public class HyperVViewModel : ViewModel
    {
        private string name;
        #region Properties

        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// The connection view model compares this text exactly against "Off", "Paused", "Save" and
        /// "Running" to enable its commands.
        /// </summary>
        private string state;

        public string State
        {
            get => state;
            set => state = value;
        }

        private int? stateValue;

        public int? StateValue
        {
            get => stateValue;
            set => stateValue = value;
        }

        private string health;

        public string Health
        {
            get => health;
            set => health = value;
        }

        private string operationalStatus;

        public string OperationalStatus
        {
            get => operationalStatus;
            set => operationalStatus = value;
        }

        private string uptime;

        public string Uptime
        {
            get => uptime;
            set => uptime = value;
        }

        private DateTime? lastStateChange;

        public DateTime? LastStateChange
        {
            get => lastStateChange;
            set => lastStateChange = value;
        }

        private DateTime? lastConfigChange;

        public DateTime? LastConfigChange
        {
            get => lastConfigChange;
            set => lastConfigChange = value;
        }

        private DateTime? installDate;

        public DateTime? InstallDate
        {
            get => installDate;
            set => installDate = value;
        }

        private int? processId;

        public int? ProcessID
        {
            get => processId;
            set => processId = value;
        }

        /// <summary>
        /// This identifier is what the start, stop, save-state and pause requests send to the
        /// service.
        /// </summary>
        private string vmId;

        public string VMID
        {
            get => vmId;
            set => vmId = value;
        }

        private string computerName;

        public string ComputerName
        {
            get => computerName;
            set => computerName = value;
        }

        #endregion

        /// <summary>
        /// The model is dereferenced directly, so it must not be null. Each value is copied as is,
        /// and nullable fields stay null when the source has no value.
        /// </summary>
        public HyperVViewModel(HyperVModel model)
        {
            Name = model.Name;
            State = model.State;
            StateValue = model.StateValue;
            Health = model.Health;
            OperationalStatus = model.OperationalStatus;
            Uptime = model.Uptime;
            LastStateChange = model.LastStateChange;
            LastConfigChange = model.LastConfigChange;
            InstallDate = model.InstallDate;
            ProcessID = model.ProcessID;
            VMID = model.VMID;
            ComputerName = model.ComputerName;
        }
    }
}
