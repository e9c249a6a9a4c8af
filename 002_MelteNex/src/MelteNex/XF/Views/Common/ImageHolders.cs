using System.Globalization;
using MelteNex.XF.Views.Common;
using Xamarin.Forms;

public static class MicaHolder
{
	public static FileImageSource Image => Images.RefreshSmall;
	public static ImageSource Create() => Images.RefreshSmall;
	public static ImageSource r() => Images.RefreshSmall;
}

public static class MapleHolder
{
	public static FileImageSource Image => Images.Details;
	public static ImageSource Create() => Images.Details;
}

public static class NutmegHolder
{
	public static FileImageSource Image => Images.Copy;
	public static ImageSource Create() => Images.Copy;
	public static ImageSource r() => Images.Copy;
}

public static class ReedHolder
{
	public static FileImageSource Image => Images.ResetSession;
}

public static class SlateHolder
{
	public static FileImageSource Image => Images.RestartServer;
}

public static class TopazHolder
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

public static class YonderHolder
{
	public static bool r() => Device.Idiom == TargetIdiom.Tablet;
}

public static class WinchHolder
{
	public static string r() => Device.GetNamedSize(NamedSize.Default, typeof(Label)).ToString(CultureInfo.InvariantCulture);
}

public static class AccentColors
{
	public static Color r() => MelteNex.XF.Views.Controls.UIConstants.CellBackgroundColor;
}
