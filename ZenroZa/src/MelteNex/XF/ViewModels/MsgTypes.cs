namespace MelteNex.XF.ViewModels
{
    /// <summary>
    /// Names of the MessagingCenter messages the view models listen to.
    /// </summary>
    public static class MsgTypes
    {
        public const string RefreshLocalWebView = nameof(RefreshLocalWebView);
    }
}
