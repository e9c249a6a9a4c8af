using TaltaBex;

namespace MelteNex.XF.Utils
{
    public static class Constants
    {
        /// <summary>Results of IEmailService.Send</summary>
        public const string EMAIL_SUCCESS = nameof(EMAIL_SUCCESS);
        public const string EMAIL_UNSUPPORTED = nameof(EMAIL_UNSUPPORTED);
        public const string EMAIL_MAILTOFAILED = nameof(EMAIL_MAILTOFAILED);
        public const string EMAIL_NOEMAILACCOUNTCONFIGURED = nameof(EMAIL_NOEMAILACCOUNTCONFIGURED);

        /// <summary>Object types as RoyalBase.ObjectType gives them</summary>
        public const string kRoyalObjectTypeWindowsServices = nameof(RoyalWindowsServicesConnection);
        public const string kRoyalObjectTypeWindowsEvents = nameof(RoyalWindowsEventsConnection);
        public const string kRoyalObjectTypeWindowsProcesses = nameof(RoyalWindowsProcessesConnection);
        public const string kRoyalObjectTypeTerminalServices = nameof(RoyalTerminalServicesConnection);
        public const string kRoyalObjectTypeHyperV = nameof(RoyalHyperVConnection);
        public const string kRoyalObjectTypeVMware = nameof(RoyalVMwareConnection);
        public const string kRoyalObjectTypeVIServer = nameof(RoyalVMwareConnection);
        public const string kRoyalObjectTypePowerShell = nameof(RoyalPowerShellConnection);
        public const string kRoyalObjectTypeWebConnection = nameof(RoyalWebConnection);

        /// <summary>An ad hoc connection keeps the source's name unless that name is taken</summary>
        public const bool kNameTryUseSourceNameIfNoConflictExists = true;
    }
}
