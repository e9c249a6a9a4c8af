using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.Image), typeof(TintedImageRenderer))]

/// <summary>
/// Renderer of <see cref="MelteNex.XF.Views.Controls.Image"/> control
/// </summary>
internal class TintedImageRenderer : ImageRenderer
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TintedImageRenderer"/>
    /// </summary>
    /// <param name="context">The context</param>
    public TintedImageRenderer(Android.Content.Context context) : base(context)
    {
    }

    /// <summary>
    /// Execute when the Element change
    /// </summary>
    /// <param name="e">Arguments</param>
    protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
    {
        base.OnElementChanged(e);
        // Tint is applied once the native control exists, so a tint set on the element before
        // rendering still takes effect.
        _Draw();
    }

    /// <summary>
    /// Execute when the property of the element change
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">Arguments</param>
    protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        // Source changes also redraw because a new source brings a new drawable that carries no
        // colour filter yet.
        if (e.PropertyName == MelteNex.XF.Views.Controls.Image.TintColorProperty.PropertyName ||
            e.PropertyName == Xamarin.Forms.Image.SourceProperty.PropertyName)
            _Draw();
    }

    /// <summary>
    /// Draw the image
    /// </summary>
    private void _Draw()
    {
        var element = this.Element as MelteNex.XF.Views.Controls.Image;
        if (element != null && this.Control != null)
        {
            // With Default any previous filter is cleared; SrcAtop keeps the image's alpha and
            // paints the tint over its opaque pixels only.
            if (element.TintColor != Xamarin.Forms.Color.Default)
                this.Control.Drawable.SetColorFilter(element.TintColor.ToAndroid().ToArgb(), Android.Graphics.PorterDuff.Mode.SrcAtop);
            else
                this.Control.Drawable.ClearColorFilter();
        }
    }
}
