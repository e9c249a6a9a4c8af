using System;

namespace MelteNex.XF.Services.Management
{
    public static class ExecutionStatistics
    {
        public const string EventTypeModuleActions = nameof(EventTypeModuleActions);
        public const string SectionNameDraroTec = nameof(SectionNameDraroTec);
        public const string EventTypeModuleAction = nameof(EventTypeModuleAction);
        public const string Separator = ":";
    }

    public static class ConfigurationService
    {
        public static string ClientMachineName => Environment.MachineName;
    }
}
