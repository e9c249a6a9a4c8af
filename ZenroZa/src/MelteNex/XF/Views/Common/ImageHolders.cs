using System.Globalization;
using MelteNex.XF.Views.Common;
using Xamarin.Forms;

public static class RefreshIcon
{
	public static FileImageSource Image => Images.RefreshSmall;
	public static ImageSource Create() => Images.RefreshSmall;
}

public static class DetailsIcon
{
	public static FileImageSource Image => Images.Details;
	public static ImageSource Create() => Images.Details;
}

public static class CopyIcon
{
	public static FileImageSource Image => Images.Copy;
	public static ImageSource Create() => Images.Copy;
}

public static class ResetSessionIcon
{
	public static FileImageSource Image => Images.ResetSession;
}

public static class RestartServerIcon
{
	public static FileImageSource Image => Images.RestartServer;
}

public static class SendMessageIcon
{
	public static FileImageSource Image => Images.SendMessage;
}

public static class BackIconSource
{
	public static ImageSource Value => Images.BrowserBack;
}

public static class ForwardIconSource
{
	public static ImageSource Value => Images.BrowserForward;
}

public static class AutoFillIconSource
{
	public static ImageSource Value => Images.BrowserAutoFill;
}

public static class StopIconSource
{
	public static ImageSource Value => Images.BrowserStop;
}

public static class ReloadIconSource
{
	public static ImageSource Value => Images.BrowserReload;
}

public static class ImageSourceFactory
{
	public static ImageSource CloseIcon => Images.BrowserStop;
}

public static class LayoutIdiom
{
	public static bool IsTablet() => Device.Idiom == TargetIdiom.Tablet;
}

public static class DefaultFontSize
{
	public static string Get() => Device.GetNamedSize(NamedSize.Default, typeof(Label)).ToString(CultureInfo.InvariantCulture);
}

public static class CellBackground
{
	public static Color Get() => MelteNex.XF.Views.Controls.UIConstants.CellBackgroundColor;
}
