using Android.Content;
using Android.Widget;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.Editor), typeof(ReadOnlyEditorRenderer))]

/// <summary>
/// Renerer for <see cref="MelteNex.XF.Views.Controls.Editor"/> control
/// </summary>
internal class ReadOnlyEditorRenderer : EditorRenderer
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReadOnlyEditorRenderer"/>
    /// </summary>
    /// <param name="context">The context</param>
    public ReadOnlyEditorRenderer(Context context) : base(context)
    {
    }

    /// <summary>
    /// Execute when the Element change
    /// </summary>
    /// <param name="e">Arguments</param>
    protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Editor> e)
    {
        base.OnElementChanged(e);

        // Applies the current read-only state when the native editor is first attached or the
        // element is replaced.
        DrawViewState();
    }

    /// <summary>
    /// Execute when the property of the element change
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">Arguments</param>
    protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The read-only property is handled here alone and returns before the base handler, which
        // never sees this change.
        if(e.PropertyName ==  MelteNex.XF.Views.Controls.Editor.MyIsReadOnlyProperty.PropertyName)
        {
            DrawViewState();
            return;
        }

        base.OnElementPropertyChanged(sender, e);
    }

    /// <summary>
    /// Draw the state about the editor (e.g. <see cref="MelteNex.XF.Views.Controls.Editor.MyIsReadOnly"/>)
    /// </summary>
    private void DrawViewState()
    {
        if (Element != null && Control != null)
        {
            var editor = (MelteNex.XF.Views.Controls.Editor)Element;
            // Read-only is shown by disabling the native view, so the text cannot be focused or
            // edited while locked.
            Control.Enabled = editor.MyIsReadOnly == false;
        }
    }
}
