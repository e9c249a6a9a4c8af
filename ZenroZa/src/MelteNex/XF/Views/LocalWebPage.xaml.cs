using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalWebPage : ContentPage
    {
        public LocalWebPage()
        {
            InitializeComponent();
        }
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Context is passed on to the LocalWebView, its source and its Side when one is set.
			if (Content is Controls.LocalWebView wv)
			{
				if (wv.Side != null)
					wv.Side.BindingContext = BindingContext;
				if (wv.Source != null)
					wv.Source.BindingContext = BindingContext;
				wv.BindingContext = BindingContext;
			}
		}
	}
}
