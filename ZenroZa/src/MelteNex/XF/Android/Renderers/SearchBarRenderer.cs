/*
 * Tints a Forms SearchBar's magnifier icon and its text field background to match the bar's
 * TextColor on Android. The colors are applied when an element is attached and again whenever
 * TextColor changes. Both inner views are looked up by platform resource name, and each is skipped
 * if it is not found.
 */
using Android.Content;
using AndroidX.Core.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidSearchBarRenderer = Xamarin.Forms.Platform.Android.SearchBarRenderer;
using AndroidSearchView = Android.Widget.SearchView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.SearchBar), typeof(MelteNex.XF.Android.Renderers.SearchBarRenderer))]

namespace MelteNex.XF.Android.Renderers
{
	public class SearchBarRenderer : AndroidSearchBarRenderer
	{
		public SearchBarRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
		{
			base.OnElementChanged(e);

			if (Element != null)
			{
				SetIconColors();
			}
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == SearchBar.TextColorProperty.PropertyName)
			{
				SetIconColors();
			}
		}

		void SetIconColors()
		{
			// The ids are resolved by name from the android package, so GetIdentifier yields 0 and
			// FindViewById yields null if a view is absent.
			var searchImage = Control?.FindViewById<global::Android.Widget.ImageView>(Context.Resources.GetIdentifier("search_button", "id", "android"));

			var editText = Control?.FindViewById(Context.Resources.GetIdentifier("search_src_text", "id", "android"));

			if (searchImage != null)
				searchImage.SetColorFilter(Element.TextColor.ToAndroid());

			if (editText != null)
				editText.Background.SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(Element.TextColor.ToAndroid(), BlendModeCompat.Multiply));
		}
	}
}
