using System.Threading.Tasks;
using CytaTro.SSHTunneling;
using MelteNex.XF;
using MelteNex.XF.Helpers.UI;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services.Popup;
using Xamarin.Forms;
using Strings = MelteNex.XF.Resources.Strings;
using Texts = MelteNex.XF.Resources.Texts;

public static class AlertDialogService
{
	public static Task DisplayAlert(string title, string message, string cancel) => ShowAsync(title, message, cancel);

	public static Task ShowAsync(string title, string message, string button) => Application.Current.MainPage.DisplayAlert(title, message, button);

	public static void Show(string title, string message, string cancel) => App.MainApplication.PlatformServices.ShowAlert(message, title, cancel);

	public static void ShowAlert(string title, string message, string button) => Show(title, message, button);
}

public static class ConfirmDialogService
{
	public static Task<bool> ShowAsync(string title, string message, string accept, string cancel) => App.MainApplication.PlatformServices.ShowAlertAsync(title, message, accept, cancel);

	public static Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => ShowAsync(title, message, accept, cancel);

	public static Task<bool> ConfirmAsync(string message, string title, string accept, string cancel) => ShowAsync(title, message, accept, cancel);
}

public static class AuthenticationPromptService
{
	public static Task<string> ShowAsync(string title, string message, string defaultValue, bool answerIsSecure) => PopupService.ReadString(title, message, defaultValue, answerIsSecure);

	public static Task<string> DisplayPrompt(string title, string message, string defaultValue, bool answerIsSecure) => ShowAsync(title, message, defaultValue, answerIsSecure);
}

public static class CredentialPrompt
{
	public static Task<SelectedCredential> ShowAsync(string title, string text, string username, string password) => MelteNex.XF.Config.PopupService.RequestCredential(title, text, username, password);
}

public static class ServiceLocator
{
	public static MelteNex.XF.Core.Dialogs.DialogService DialogService { get; } = new MelteNex.XF.Core.Dialogs.DialogService();

	public static MelteNex.XF.Core.Dialogs.DialogService ToastService => DialogService;

	public static object DefaultToastOptions => null;
}

public static class LoadingIndicator
{
	public static IProgressDialog Get() => ProgressDialog.Instance;
}

public static class Dialog
{
	public static Task Message(string title, string message, string button) => AlertDialogService.ShowAsync(title, message, button);
}

public static class ViewsHelper
{
	public static Task DisplayAlert(string title, string message, string button) => AlertDialogService.ShowAsync(title, message, button);
}

public static class Localization
{
	public static string Gateway_Default_Name => Texts.GetString(nameof(Gateway_Default_Name));
	public static string Alert_Tunnel_Fingerprint_Message => Strings.SecureGateway_TrustThisFingerprint;
	public static string GeneralUse_OK => Strings.OK;
	public static string GeneralUse_Cancel => Strings.Cancel;
}

public static class GatewayTitle
{
	public static string Get() => Strings.SecureGateway_Title;
}

public static class FingerprintNotSavedText
{
	public static string Get() => Strings.SecureGateway_CannotSaveFingerprintAsDocIsLocked;
}

public static class CredentialPopupText
{
	public static string Get() => Strings.CredentialPopup_Text;
}

public static class GatewayMessageFormat
{
	public static string Get() => Texts.GetString(nameof(GatewayMessageFormat));
}

public static class AuthMessageFormat
{
	public static string Get() => Strings.SecureGateway_AuthenticationRequest;
}

public static class ItemPrompt
{
	public static string Get(SSHTunnelAuthenticationRequestItem item) => item.Prompt;
}

public static class CancelButtonText
{
	public static string Value => Strings.Cancel;
}

public static class OkButtonText
{
	public static string Value => Strings.OK;
}

public static class YesText
{
	public static string Value => Strings.Yes;
}

public static class NoText
{
	public static string Value => Strings.No;
}

public static class NoCredentialText
{
	public static string Get() => Strings.WebConnection_Error_NoCredentialConfigured;
}

public static class DefaultStatusText
{
	public static string Get() => Strings.Loading;
}

public static class HttpStatusFormat
{
	public static string Get() => Strings.WebConnection_Error_HttpError;
}

public static class ErrorMessageFormat
{
	public static string Get() => Texts.GetString(nameof(ErrorMessageFormat));
}

public static class CredentialPromptFormat
{
	public static string Get() => Texts.GetString(nameof(CredentialPromptFormat));
}

public static class PermissionDialogTitleProvider
{
	public static string Get() => Texts.GetString(nameof(PermissionDialogTitleProvider));
}

public static class PermissionRationaleFormat
{
	public static string Get() => Texts.GetString(nameof(PermissionRationaleFormat));
}

public static class ChooserTitles
{
	public static string Get() => Texts.GetString(nameof(ChooserTitles));
}
