namespace MelteNex.XF
{
  public static class Config
  {
    public const string AppTitle = "ZenroZa";

    public const string LibraryNamespace = "MelteNex.XF";

    public static Services.Popup.PopupService PopupService { get; } = new Services.Popup.PopupService();
  }
}
