namespace TaltaBex
{
    public class RoyalManagementConnection : RoyalConnection
    {
        public bool UseCIM { get => Get<bool>(); set => Set(value); }

        public bool AutoRefresh { get => Get<bool>(); set => Set(value); }

        public int AutoRefreshIntervalInSeconds { get => Get(60); set => Set(value); }
    }

    public class RoyalVMwareConnection : RoyalManagementConnection
    {
        public int ServicePort { get => Get(443); set => Set(value); }

        public bool UseHttps { get => Get(true); set => Set(value); }
    }

    public class RoyalHyperVConnection : RoyalManagementConnection
    {
    }

    public class RoyalWindowsEventsConnection : RoyalManagementConnection
    {
    }

    public class RoyalWindowsServicesConnection : RoyalManagementConnection
    {
        public void LogInformation(string message)
        {
            AppLog.Log(message, null, ObjectType, RoyalLogEntry.Severities.Information, this);
        }
    }

    public class RoyalWindowsProcessesConnection : RoyalManagementConnection
    {
        public bool GetOwner { get => Get<bool>(); set => Set(value); }
    }

    public class RoyalTerminalServicesConnection : RoyalManagementConnection
    {
    }
}
