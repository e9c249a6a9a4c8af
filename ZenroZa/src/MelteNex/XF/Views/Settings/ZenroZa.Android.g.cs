#pragma warning disable 1591

namespace MelteNex.XF.Views.Settings {
    
    
    public partial class ContactSupportPage : global::Xamarin.Forms.ContentPage {

        public ContactSupportPage() {
            this.InitializeComponent();
        }
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            global::MelteNex.XF.Views.Controls.LocalWebView webView = this.ContactSupportWebView;
            if ((webView == null) || (webView.Source == null)) {
                return;
            }
            webView.Source.BindingContext = this.BindingContext;
            webView.BindingContext = this.BindingContext;
        }
    }
}

#pragma warning restore 1591
