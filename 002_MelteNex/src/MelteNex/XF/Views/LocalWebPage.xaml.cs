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
			// Context is passed on only when the content is a LocalWebView whose Side is set.
			if (Content is Controls.LocalWebView wv && wv.Side != null)
			{
				wv.Side.BindingContext = BindingContext;
				wv.BindingContext = BindingContext;
			}
		}
	}
}
