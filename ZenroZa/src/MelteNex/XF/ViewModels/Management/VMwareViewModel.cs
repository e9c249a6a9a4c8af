using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
    public class VMwareViewModel : ViewModel
    {
        public VMwareModel Model { get; }
        public string Name { get; }
        public string Id { get; }
        public string Uid { get; }
        public string Status { get; }
        public string GuestStatus { get; }
        public string Host { get; }
        public string Ip { get; }
        public string GuestId { get; }
        public string GuestAction { get; }
        public string GuestOperatingSystem { get; }
        public string InstanceUuid { get; }
        public string MemoryUuid { get; }
        public string MemoryAcceleratedGuests { get; }
        public long? MemoryConsumed { get; }
        public long? MemoryHost { get; }
        public string Configuration { get; }
        public string EvcMode { get; }
        public string DasProtected { get; }
        public string UptimeSeconds { get; }
        public string Notes { get; }
        public string CustomValues { get; }
        public string ManagedBy { get; }
        public string Template { get; }
        public string Folder { get; }
        public string ResourcePool { get; }

        public VMwareViewModel(VMwareModel model)
        {
            Model = model;
            Name = model.Name;
            Id = model.MoRef;
            Uid = model.MoRef;
            Status = Resources.Strings.ResourceManager.GetString("VMware_PowerState_" + model.PowerState) ?? model.PowerState;
            GuestStatus = Resources.Strings.ResourceManager.GetString("VMware_GuestState_" + model.GuestState) ?? model.GuestState;
            Host = model.ComputerName;
            Ip = model.GuestIpAddress;
            GuestOperatingSystem = model.GuestFullName;
            InstanceUuid = model.UUID;
            MemoryConsumed = model.GuestMemoryUsage;
            MemoryHost = model.HostMemoryUsage;
            UptimeSeconds = model.Uptime;
            Notes = model.Notes;
        }
    }
}
