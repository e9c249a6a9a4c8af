namespace MelteNex.XF.Services.Management
{
    public static class RoyalManagementColumns
    {
        public const string _columnWindowsServiceAcceptPause = "AcceptPause";
        public const string _columnWindowsServiceAcceptStop = "AcceptStop";
        public const string _columnWindowsServiceCaption = "Caption";
        public const string _columnWindowsServiceCheckPoint = "CheckPoint";
        public const string _columnWindowsServiceCreationClassName = "CreationClassName";
        public const string _columnWindowsServiceDescription = "Description";
        public const string _columnWindowsServiceDesktopInteract = "DesktopInteract";
        public const string _columnWindowsServiceDisplayName = "DisplayName";
        public const string _columnWindowsServiceErrorControl = "ErrorControl";
        public const string _columnWindowsServiceExitCode = "ExitCode";
        public const string _columnWindowsServiceInstallDate = "InstallDate";
        public const string _columnWindowsServiceName = "Name";
        public const string _columnWindowsServicePathName = "PathName";
        public const string _columnWindowsServiceProcessId = "ProcessId";
        public const string _columnWindowsServiceType = "ServiceType";
        public const string _columnWindowsServiceStartMode = "StartMode";
        public const string _columnWindowsServiceStartName = "StartName";
        public const string _columnWindowsServiceStarted = "Started";
        public const string _columnWindowsServiceState = "State";
        public const string _columnWindowsServiceStatus = "Status";
        public const string _columnWindowsServiceSystemName = "SystemName";
        public const string _columnComputerName = "ComputerName";
    }
}
