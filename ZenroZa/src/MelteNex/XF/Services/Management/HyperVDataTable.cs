namespace MelteNex.XF.Tables
{
    public static class HyperVDataTable
    {
        public const string TableName = "HyperV";
        public const string ParameterVMId = "VMId";
    }

    public static class DocumentStore
    {
        public const string ExtensionName = nameof(ExtensionName);
        public const string AuthCookie = nameof(AuthCookie);

        public const string GetHyperVInstanceName = "Name";
        public const string GetHyperVInstanceState = "State";
        public const string GetHyperVInstanceStateValue = "StateValue";
        public const string GetHyperVInstanceHealth = "Health";
        public const string GetHyperVInstanceOperationalState = "OperationalState";
        public const string GetHyperVInstanceUptime = "Uptime";
        public const string GetHyperVInstanceLastStateChange = "LastStateChange";
        public const string GetHyperVInstanceLastConfigurationChange = "LastConfigurationChange";
        public const string GetHyperVInstanceInstallDate = "InstallDate";
        public const string GetHyperVInstanceProcessId = "ProcessId";
        public const string GetHyperVInstanceVmId = "VmId";
        public const string GetHyperVInstanceComputerName = "ComputerName";
    }
}
