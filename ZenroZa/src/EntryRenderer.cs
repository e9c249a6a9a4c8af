/*
 * Renders the custom Entry as a Material TextInputLayout inflated from a layout resource, and
 * keeps the element and its inner EditText in sync in both directions. On the first attach the
 * native layout is created and hooked to text changes, which write back to Element.Text. Every
 * attach then pushes all element values to the view, and later property changes redraw only the
 * affected aspect. Across the draw helpers, the password setting takes precedence over the
 * keyboard's input type.
 */
using Google.Android.Material.TextField;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.Entry), typeof(EntryRenderer))]

internal class EntryRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<MelteNex.XF.Views.Controls.Entry, Android.Views.View>
{
    /// <summary>
    /// Typed view of the native control; every helper below relies on the inflated root being a
    /// TextInputLayout.
    /// </summary>
    private TextInputLayout Control_
    {
        get
        {
            return this.Control as Google.Android.Material.TextField.TextInputLayout;
        }
    }

    public EntryRenderer(Android.Content.Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<MelteNex.XF.Views.Controls.Entry> e)
    {
        base.OnElementChanged(e);

        // The native control is made only for the first element; a replacing element reuses it and
        // its TextChanged handler.
        if (e.OldElement == null)
        {
            var view = this.CreateNativeControl();
            SetNativeControl(view);

            Control_.EditText.TextChanged += __TextChanged;
            // NoExtractUi keeps the keyboard from opening the full-screen extracted editor, for
            // example in landscape.
            Control_.EditText.ImeOptions = (Android.Views.InputMethods.ImeAction)Android.Views.InputMethods.ImeFlags.NoExtractUi;
        }

        if (e.NewElement != null)
        {
            // Pushes every current element value to the native view, since values set before
            // rendering or on a replacing element raise no change event here.
            __DrawText();
            __DrawLabel();
            __DrawBackColor();
            __DrawTextColor();
            __DrawKeyboard();
            __DrawPassword();
            __DrawEnable();
        }
    }
    
    protected override Android.Views.View CreateNativeControl()
    {
        var _layout = ViewUtils.InflateView<Android.Views.View>(Resource.Layout.entry, null);

        return _layout;
    }

    protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        // A keyboard change goes through the password check, so a password field keeps its
        // password input type.
        if (e.PropertyName == MelteNex.XF.Views.Controls.Entry.LabelProperty.PropertyName)
            __DrawLabel();
        else if (e.PropertyName == Xamarin.Forms.Entry.TextProperty.PropertyName)
            __DrawText();
        else if (e.PropertyName == Xamarin.Forms.Entry.TextColorProperty.PropertyName)
            __DrawTextColor();
        else if (e.PropertyName == Xamarin.Forms.Entry.BackgroundColorProperty.PropertyName)
            __DrawBackColor();
        else if (e.PropertyName == Xamarin.Forms.Entry.KeyboardProperty.PropertyName)
            __DrawPassword();
        else if (e.PropertyName == Xamarin.Forms.Entry.IsPasswordProperty.PropertyName)
            __DrawPassword();
        else if (e.PropertyName == Xamarin.Forms.Entry.IsEnabledProperty.PropertyName)
            __DrawEnable();
    }
    
    private void __TextChanged(object sender, Android.Text.TextChangedEventArgs e)
    {
        // Typing writes back to the element; the resulting Text property change reaches
        // __DrawText, whose equality check ends the round trip.
        Element.Text = e.Text.ToString();
    }

    private void __DrawText()
    {
        // Setting EditText.Text raises TextChanged again, so equal text is skipped to avoid
        // writing the same value back.
        if (Element.Text != Control_.EditText.Text)
            Control_.EditText.Text = Element.Text;
    }

    private void __DrawLabel()
    {
        Control_.Hint = Element.Label;
    }

    private void __DrawKeyboard()
    {
        // Replaces the whole InputType, including any password variation set earlier.
        Control_.EditText.InputType = Element.Keyboard.ToInputType();
    }

    private void __DrawPassword()
    {
        // Password uses the plain text class with the password variation and ignores the keyboard;
        // turning it off restores the keyboard's type.
        if (Element.IsPassword)
            Control_.EditText.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
        else
            __DrawKeyboard();
    }

    private void __DrawBackColor()
    {
        Control_.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
    }

    private void __DrawTextColor()
    {
        // Default re-applies the EditText's current color state list instead of a Forms color.
        if (Element.TextColor == Xamarin.Forms.Color.Default)
            Control_.EditText.SetTextColor(Control_.EditText.TextColors);
        else
            Control_.EditText.SetTextColor(Element.TextColor.ToAndroid());
    }

    private void __DrawEnable()
    {
        // Both the layout and its inner EditText are toggled, so the hint and the field change
        // state together.
        Control.Enabled = Element.IsEnabled;
        Control_.EditText.Enabled = Element.IsEnabled;
    }
}
