/*
 * Lays out a horizontal row: a 24 dp icon followed by single-line text that is cut with an
 * ellipsis and takes the remaining width. The constructor builds both children and sets all
 * padding in device pixels converted from dp. The properties then drive them: Source loads or
 * hides the icon, Text sets the label, Enabled dims the whole row, IsImage can drop the icon view,
 * and Color tints the loaded icon. Color acts on the drawable that Source set last.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

/// <summary>
/// Extend the class <see cref="LinearLayout"/> to show an optional icon followed by a single line of text
/// </summary>
internal class IconTextLayout : LinearLayout
{
    #region Variable
    /// <summary>
    /// Icon child; this field keeps referring to it even after IsImage removes it from the layout.
    /// </summary>
    private ImageView _imageOrgLogo;

    /// <summary>
    /// Text view
    /// </summary>
    private TextView _text;

    /// <summary>
    /// Last assigned Source, compared on each set so an unchanged value does not reload the
    /// drawable.
    /// </summary>
    private string _source;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="IconTextLayout"/> class
    /// </summary>
    /// <param name="context">The context</param>
    public IconTextLayout(Context context) : base(context)
    {
        SetOrientation(Android.Widget.Orientation.Horizontal);            

        // 16 dp on the sides and 4 dp on top and bottom, for example 32 and 8 pixels at density 2.
        var paddingLeftRight = (int)Xamarin.Forms.Platform.Android.ContextExtensions.ToPixels(context, 16);
        var paddingTopBottom = (int)Xamarin.Forms.Platform.Android.ContextExtensions.ToPixels(context, 4);
        SetPadding(paddingLeftRight, paddingTopBottom, paddingLeftRight, paddingTopBottom);
        
        // The using block releases only the managed wrapper of the params; the view keeps the
        // Java-side params passed to AddView.
        using (var nativeImageLayoutParams = new LayoutParams((int)context.ToPixels(24), (int)context.ToPixels(24))
        {
            RightMargin = 0,
            Gravity = GravityFlags.Center,                
        })
        {
            _imageOrgLogo = new ImageView(context);
            AddView(_imageOrgLogo, nativeImageLayoutParams);                
        }

        _text = new TextView(context);
        _text.SetSingleLine(true);
        _text.Ellipsize = TextUtils.TruncateAt.End;
        // 8 dp gap between icon and text; the right padding reuses the 4 dp value.
        _text.SetPadding((int)Xamarin.Forms.Platform.Android.ContextExtensions.ToPixels(context, 8), paddingTopBottom, paddingTopBottom, paddingTopBottom);
        // Applies a text style given by its resource id.
        DrawTextAppearance(_text, context, 16974342);
        // Zero width with weight 1 makes the text fill whatever the icon leaves, so long text is
        // cut with an ellipsis instead of pushing the icon out.
        using (var textLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
        {
            Width = 0,
            Weight = 1,
            Gravity = GravityFlags.Center
        })
        {
            AddView(_text, textLayoutParams);
        }
    }
    
    /// <summary>
    /// Gets or sets the source
    /// </summary>
    public string Source
    {
        get
        {
            return _source;
        }
        set
        {
            var bValueChanged = _source != value;
            if (bValueChanged == false)
                return;

            _source = value;

            // Null or empty hides the icon with Gone so the text moves to the start; the previous
            // drawable stays set on the ImageView.
            var isNullOrEmpty = string.IsNullOrEmpty(_source);
            if(isNullOrEmpty == true)
            {
                _imageOrgLogo.Visibility = ViewStates.Gone;
                return;
            }

            // A source set after an empty one shows the icon again.
            _imageOrgLogo.Visibility = ViewStates.Visible;

            // Loaded with the same 24 used for the view's size.
            using (var drawable = ViewUtils.LoadDrawable(_source, 24))
            {
                _imageOrgLogo.SetImageDrawable(drawable);
            }
        }
    }


    public string Text
    {
        get
        {
            return _text.Text;
        }
        set
        {
            _text.Text = value;
        }
    }

    public override bool Enabled 
    { 
        get 
        { 
            return base.Enabled; 
        } 
        set 
        {
            var bValueChanged = base.Enabled != value;
            if (bValueChanged == false)
                return;

            base.Enabled = value; 

            // Disabled rows fade to 30 percent opacity; only the layout's own state and alpha
            // change, not each child's enabled state.
            Alpha = base.Enabled == true ? 1f : 0.3f;
        } 
    }

    public bool IsImage
    {
        get
        {
            // True while the first child is still the icon view.
            return this.GetChildAt(0) is ImageView;
        }
        internal set
        {
            // False is ignored, so a removed icon is never added back; true removes the icon at
            // most once.
            if (value == false)
                return;

            var child = this.GetChildAt(0);
            if (!(child is ImageView))
                return;

            this.RemoveView(child);
        }
    }

    public Xamarin.Forms.Color Color
    {
        set
        {
            // Transparent is ignored; any other value tints the icon with the icon_tint color
            // resource rather than the given color.
            if (value == Xamarin.Forms.Color.Transparent)
                return;

            ViewUtils.TintDrawable(_imageOrgLogo.Drawable, Resource.Color.icon_tint);
        }
    }

    /// <summary>
    /// Configure the appearance of the text view
    /// </summary>
    /// <param name="textView">The text view to configure</param>
    /// <param name="context">The context</param>
    /// <param name="resourceId">The reference of the style apply to the text</param>
    private void DrawTextAppearance(TextView textView, Context context, int resourceId)
    {
        // Before API 23 only the overload taking a context exists; later versions use the overload
        // without it.
        if ((int)Build.VERSION.SdkInt < 23)
        {
            textView.SetTextAppearance(context, resourceId);
        }
        else
        {
            textView.SetTextAppearance(resourceId);
        }
    }
}
