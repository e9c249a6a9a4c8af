using System;
using System.Globalization;
using System.Resources;
using MelteNex.XF.Resources;

namespace MelteNex.XF.Resources
{
    /// <summary>
    /// Texts looked up by key in Strings; a key Strings lacks gives the key itself.
    /// </summary>
    public static class Texts
    {
        public static string GetString(string key) => Strings.ResourceManager.GetString(key, Strings.Culture) ?? key;

        public static string CRT_PUBLIC_KEY => Texts.GetString(nameof(CRT_PUBLIC_KEY));
        public static string Cancel => Strings.Cancel;
        public static string DELETE_SECRET_KEYS => Texts.GetString(nameof(DELETE_SECRET_KEYS));
        public static string EnableManagementConnection => Texts.GetString(nameof(EnableManagementConnection));
        public static string EnableManagementConnectionPrompt => Texts.GetString(nameof(EnableManagementConnectionPrompt));
        public static string NO => Strings.No;
        public static string PASSWORD_OR_KEYFILE_WRONG => Texts.GetString(nameof(PASSWORD_OR_KEYFILE_WRONG));
        public static string PASSWORD_OR_KEYFILE_WRONG_OK => Texts.GetString(nameof(PASSWORD_OR_KEYFILE_WRONG_OK));
        public static string PROVIDE_PASSWORD => Texts.GetString(nameof(PROVIDE_PASSWORD));
        public static string REGENERATE_SSH_KEY_QUESTION => Texts.GetString(nameof(REGENERATE_SSH_KEY_QUESTION));
        public static string SAVING_PASSWORD_OR_KEYFILE_FAILED => Texts.GetString(nameof(SAVING_PASSWORD_OR_KEYFILE_FAILED));
        public static string SECRET_KEYS_SELECT_ACTION => Texts.GetString(nameof(SECRET_KEYS_SELECT_ACTION));
        public static string SERROR_CONNECTING => Texts.GetString(nameof(SERROR_CONNECTING));
        public static string YES => Strings.Yes;
        public static string crypt_keys => Texts.GetString(nameof(crypt_keys));
        public static string crypt_keys_ios => Texts.GetString(nameof(crypt_keys_ios));
        public static string not_supported_now => Texts.GetString(nameof(not_supported_now));
        public static string secret_key_read => Texts.GetString(nameof(secret_key_read));
    }

    public static class Intl
    {
        public static string DocNavigationMenu_LockdownDocumentMenuText => Strings.ContextAction_LockDocument;
        public static string DocNavigationMenu_UnlockDocumentMenuText => Strings.ContextAction_UnlockDocument;
        public static string DynamicFolder_ErrorNoServer => Strings.DynamicFolder_ServerNotFoundError;
        public static string DynamicFolder_InvalidFormat => Strings.DynamicFolder_WrongFormatError;
        public static string DynamicFolder_InvalidJson => Texts.GetString(nameof(DynamicFolder_InvalidJson));
        public static string DynamicFolder_InvalidScript => Texts.GetString(nameof(DynamicFolder_InvalidScript));
        public static string DynamicFolder_InvalidScript_format => Texts.GetString(nameof(DynamicFolder_InvalidScript_format));
        public static string DynamicFolder_RefreshFailed => Texts.GetString(nameof(DynamicFolder_RefreshFailed));
        public static string DynamicFolder_UnableLoad => Texts.GetString(nameof(DynamicFolder_UnableLoad));
        public static string Main_Error => Texts.GetString(nameof(Main_Error));
        public static string Okay => Strings.OK;
    }
}

namespace MelteNex.XF
{
    public static class AppResources
    {
        public static ResourceManager ResourceManager => Strings.ResourceManager;
        public static CultureInfo Culture => Strings.Culture;

        public static string FormatCommonItemDate(DateTime date) => date.ToString(Culture ?? CultureInfo.CurrentCulture);

        public static string Button_Clear => Strings.Clear;
        public static string Cancel => Strings.Cancel;
        public static string ClientMachineIPEndpoint => Texts.GetString(nameof(ClientMachineIPEndpoint));
        public static string ClientMachineId => Texts.GetString(nameof(ClientMachineId));
        public static string ClientMachineName => Texts.GetString(nameof(ClientMachineName));
        public static string ConnectionTypeLink => Texts.GetString(nameof(ConnectionTypeLink));
        public static string CredentialNotFound => Strings.CredentialNotLoaded;
        public static string DocumentId => Texts.GetString(nameof(DocumentId));
        public static string FailedToCreateTunnel => Strings.Connect_CannotOpenTunnelError;
        public static string Label_AppVersion => Texts.GetString(nameof(Label_AppVersion));
        public static string Label_Category => Texts.GetString(nameof(Label_Category));
        public static string Label_Date => Texts.GetString(nameof(Label_Date));
        public static string Label_ErrorTime => Texts.GetString(nameof(Label_ErrorTime));
        public static string Label_Event => Texts.GetString(nameof(Label_Event));
        public static string Label_Exception => Texts.GetString(nameof(Label_Exception));
        public static string Label_FilePath => Texts.GetString(nameof(Label_FilePath));
        public static string Label_HostName => Texts.GetString(nameof(Label_HostName));
        public static string Label_InnerException => Texts.GetString(nameof(Label_InnerException));
        public static string Label_IsUser => Texts.GetString(nameof(Label_IsUser));
        public static string Label_LineNumber => Texts.GetString(nameof(Label_LineNumber));
        public static string Label_MachineName => Texts.GetString(nameof(Label_MachineName));
        public static string Label_MemberName => Texts.GetString(nameof(Label_MemberName));
        public static string Label_OperatingSystem => Texts.GetString(nameof(Label_OperatingSystem));
        public static string Label_ProcessId => Texts.GetString(nameof(Label_ProcessId));
        public static string Label_Severity => Strings.Log_Column_Severity;
        public static string Label_SourceIP => Texts.GetString(nameof(Label_SourceIP));
        public static string Label_StackTrace => Texts.GetString(nameof(Label_StackTrace));
        public static string Label_Target => Texts.GetString(nameof(Label_Target));
        public static string Label_ThreadId => Texts.GetString(nameof(Label_ThreadId));
        public static string Label_UserName => Texts.GetString(nameof(Label_UserName));
        public static string LaunchUrlErrorMessage => Texts.GetString(nameof(LaunchUrlErrorMessage));
        public static string LogAccount => Texts.GetString(nameof(LogAccount));
        public static string LogEventType => Texts.GetString(nameof(LogEventType));
        public static string LogObject => Strings.Log_Column_ObjectDisplayName;
        public static string LogObjectFullName => Texts.GetString(nameof(LogObjectFullName));
        public static string LogObjectTemplateReference => Texts.GetString(nameof(LogObjectTemplateReference));
        public static string LogProcessor => Texts.GetString(nameof(LogProcessor));
        public static string Message_ClearLog => Strings.ClearLog_AreYouSure;
        public static string ObjectId => Strings.Log_Column_ObjectID;
        public static string OpeningGatewayTunnel => Texts.GetString(nameof(OpeningGatewayTunnel));
        public static string OpeningTunnel => Texts.GetString(nameof(OpeningTunnel));
        public static string OverrideDisplayDensity_Auto => Texts.GetString(nameof(OverrideDisplayDensity_Auto));
        public static string OverrideDisplayDensity_Custom => Strings.RDPSettings_Custom;
        public static string OverrideDisplayDensity_Native => Texts.GetString(nameof(OverrideDisplayDensity_Native));
        public static string OverviewSectionAllCategories => Texts.GetString(nameof(OverviewSectionAllCategories));
        public static string OverviewSectionCategories => Texts.GetString("AllProperties");
        public static string OverviewSectionCommon => Texts.GetString(nameof(OverviewSectionCommon));
        public static string SecureGatewayNotFound => Strings.Connect_SecureGatewayNotFoundError;
        public static string ServerLocalMachineName => Texts.GetString(nameof(ServerLocalMachineName));
        public static string ServerMachineName => Texts.GetString(nameof(ServerMachineName));
        public static string ServerName => Texts.GetString(nameof(ServerName));
        public static string Title_ClearLog => Strings.ClearLog;
        public static string Version => Texts.GetString(nameof(Version));
    }

    public static class TextLookupExtensions
    {
        public static string Translate(this string key) => Texts.GetString(key);

        public static string Localize(this string key) => Texts.GetString(key);
    }
}

namespace MelteNex.XF.Common
{
    public static class Strings
    {
        public static string Status_Connected => Texts.GetString(nameof(Status_Connected));
        public static string Status_Connecting => Texts.GetString(nameof(Status_Connecting));
        public static string Status_Disconnected => Texts.GetString(nameof(Status_Disconnected));
    }
}

namespace MelteNex.Localisation.Texts.ViewModels.Settings
{
    public static class SelectTemplateViewModel
    {
        public static string AlertConfirm_OK => MelteNex.XF.Resources.Strings.OK;
        public static string AlertDescription_CustomTemplateNameAlreadyExist => MelteNex.XF.Resources.Texts.GetString(nameof(AlertDescription_CustomTemplateNameAlreadyExist));
        public static string AlertTitle_CustomTemplateNameAlreadyExist => MelteNex.XF.Resources.Texts.GetString(nameof(AlertTitle_CustomTemplateNameAlreadyExist));
    }
}
