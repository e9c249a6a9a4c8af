/*
 * Renders the custom FloatingActionButton as a Material floating action button inflated from a
 * layout resource, and routes its clicks to the element's TappedCommand. The native button is
 * created once, on the first non-null element, and is reused for later elements. Each click reads
 * the current Element, so it targets whichever element is attached at that moment.
 */
using Android.Runtime;
using Android.Views;
using Google.Android.Material.FloatingActionButton;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms.Platform.Android;
using FloatingActionButtonMaterial = Google.Android.Material.FloatingActionButton.FloatingActionButton;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.FloatingActionButton), typeof(FloatingActionButtonRenderer))]

/// <summary>
/// The renderer for <see cref="MelteNex.XF.Views.Controls.FloatingActionButton"/> control
/// </summary>
internal class FloatingActionButtonRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<MelteNex.XF.Views.Controls.FloatingActionButton, FloatingActionButtonMaterial>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FloatingActionButtonRenderer"/> class
    /// </summary>
    /// <param name="context">The context</param>
    public FloatingActionButtonRenderer(Android.Content.Context context) : base(context)
    {
    }

    /// <summary>
    /// Executes when the Element change
    /// </summary>
    /// <param name="e">Arguments</param>
    protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<MelteNex.XF.Views.Controls.FloatingActionButton> e)
    {
        base.OnElementChanged(e);
        if (e.NewElement != null)
        {
            if (Control == null)
            {
                // Turns off clipping on the renderer's container, so drawing beyond the button
                // bounds, such as its shadow, is not cut off.
                ViewGroup.SetClipChildren(false);
                ViewGroup.SetClipToPadding(false);

                FloatingActionButtonMaterial button = ViewUtils.InflateView<FloatingActionButtonMaterial>(Resource.Layout.floating_action_button, null);
                // Subscribed once, here, since the button is not recreated when the element
                // changes.
                button.Click += _Button_Click;
                SetNativeControl(button);
            }
        }
    }

    void _Button_Click(object sender, System.EventArgs e)
    {
        MelteNex.XF.Views.Controls.FloatingActionButton element = Element;
        // A click after the element is detached, or on an element without a command, does nothing;
        // otherwise the command runs with a null parameter and CanExecute is not checked.
        if (element == null)
            return;
                    
        var command = element.TappedCommand;
        if (command == null)
            return;

        command.Execute(null);            
    }
}
