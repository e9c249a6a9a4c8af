/*
 * Copies text to the Android system clipboard as plain text, replacing the primary clip;
 * registered as the Xamarin.Forms clipboard dependency.
 */
using Android.Content;
using MelteNex.XF.Interfaces;
using Xamarin.Forms;

[assembly: Dependency (typeof (ClipboardService))]

internal class ClipboardService : IClipboardService
{
    public void CopyText (string text)
    {
        ClipboardManager clipboard = (ClipboardManager) Android.App.Application.Context.GetSystemService (Context.ClipboardService);
        clipboard.PrimaryClip = ClipData.NewPlainText ("All Connection Info", text);
    }
}
