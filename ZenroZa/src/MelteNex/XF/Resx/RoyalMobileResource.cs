using MelteNex.XF.Resources;

namespace MelteNex.XF.Resx
{
    public static class RoyalMobileResource
    {
        public static string DocumentStoreToastTitle => Texts.GetString(nameof(DocumentStoreToastTitle));
        public static string OkButtonText => Strings.OK;
        public static string CredentialDialog_Title_MFACode => Strings.MfaDefaultTitle;
        public static string DocumentStore_MFA_MobileAuth_RetryHint => Strings.MfaDefaultMessage;
        public static string CredentialDialog_Password_Placeholder_MFACode => Strings.MfaDefaultLabel;
        public static string CredentialDialog_Title_MFACode_GoogleAuth => Strings.MfaGoogleTitle;
        public static string CredentialDialog_Message_MFACode_GoogleAuth => Strings.MfaGoogleMessage;
        public static string CredentialDialog_Password_Placeholder_MFACode_GoogleAuth => Strings.MfaGoogleLabel;
        public static string CredentialDialog_Title_MFACode_Yubikey => Strings.MfaYubikeyTitle;
        public static string CredentialDialog_Message_MFACode_Yubikey => Strings.MfaYubikeyMessage;
        public static string CredentialDialog_Password_Placeholder_MFACode_Yubikey => Strings.MfaYubikeyLabel;
        public static string CredentialDialog_Title_MFACode_Duo => Strings.MfaDuoTitle;
        public static string CredentialDialog_Message_MFACode_Duo => Strings.MfaDuoMessage;
        public static string CredentialDialog_Password_Placeholder_MFACode_Duo => Strings.MfaDuoLabel;
        public static string CredentialDialog_Message_MFACode => Texts.GetString(nameof(CredentialDialog_Message_MFACode));
        public static string MFA_Cancel_hint => Texts.GetString(nameof(MFA_Cancel_hint));
    }
}
