using System;

namespace MelteNex.XF.Models
{
    public class WindowsServiceModel
    {
        public bool AcceptPause { get; set; }
        public bool AcceptStop { get; set; }
        public string Caption { get; set; }
        public uint CheckPoint { get; set; }
        public string CreationClassName { get; set; }
        public string Description { get; set; }
        public bool DesktopInteract { get; set; }
        public string DisplayName { get; set; }
        public string ErrorControl { get; set; }
        public uint ExitCode { get; set; }
        public DateTime? InstallDate { get; set; }
        public string Name { get; set; }
        public string PathName { get; set; }
        public uint ProcessId { get; set; }
        public string ServiceType { get; set; }
        public string StartMode { get; set; }
        public string StartName { get; set; }
        public bool Started { get; set; }
        public string State { get; set; }
        public string Status { get; set; }
        public string SystemName { get; set; }
        public string ComputerName { get; set; }
    }
}
