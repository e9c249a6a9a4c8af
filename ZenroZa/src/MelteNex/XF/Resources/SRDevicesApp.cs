namespace RoyalStringResources
{
    /// <summary>
    /// Names of the bindable properties of the app's own controls.
    /// </summary>
    public static class SRDevicesApp
    {
        public const string Command = nameof(Command);
        public const string FontSize = nameof(FontSize);
        public const string HasBorder = nameof(HasBorder);
        public const string Image = nameof(Image);
        public const string Label = nameof(Label);
        public const string MyIsReadOnly = nameof(MyIsReadOnly);
        public const string TappedCommand = nameof(TappedCommand);
        public const string Text = nameof(Text);
        public const string TextColor = nameof(TextColor);
    }
}
