/*
 * A web view control that holds bindable page state and turns navigation commands into events.
 * Source flows in from bindings, while CanGoBack, CanGoForward and IsLoading are OneWayToSource,
 * so whatever sets them on the control pushes the values out to bound models. GoBack, GoForward,
 * Reload, Stop and Eval only raise request events, so with no subscriber each call does nothing.
 * RaiseNavigating and RaiseNavigated let outside code report page loads to listeners. Two virtual
 * hooks answer certificate and credential prompts, and by default they refuse the certificate and
 * supply no credential.
 */
using System;
using MelteNex.XF.Helpers.UI;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class CustomWebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(CustomWebView), null, BindingMode.OneWay);
        /// <summary>
        /// OneWayToSource means values set on the control reach the bound source, but changes on
        /// the source side never flow back into the control.
        /// </summary>
        public static readonly BindableProperty CanGoBackProperty = BindableProperty.Create(nameof(CanGoBack), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWayToSource, null, null, null, null);
        public static readonly BindableProperty CanGoForwardProperty = BindableProperty.Create(nameof(CanGoForward), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWayToSource, null, null, null, null);
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWayToSource, null, null, null, null);
        
        [TypeConverter(typeof (WebViewSourceTypeConverter))]
        public WebViewSource Source
        {
            get { return (WebViewSource) GetValue(CustomWebView.SourceProperty); }
            set { SetValue(CustomWebView.SourceProperty, value); }
        }

        public bool CanGoBack
        {
            get { return (bool) GetValue(CustomWebView.CanGoBackProperty); }
            set { SetValue(CustomWebView.CanGoBackProperty, value); }
        }

        public bool CanGoForward
        {
            get { return (bool) GetValue(CustomWebView.CanGoForwardProperty); }
            set { SetValue(CustomWebView.CanGoForwardProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool) GetValue(CustomWebView.IsLoadingProperty); }
            set { SetValue(CustomWebView.IsLoadingProperty, value); }
        }
      
        /// <summary>
        /// These setters are protected, so only subclasses can change them; until then they hold
        /// false or null.
        /// </summary>
        public bool ZoomAllowed { get; protected set; }

        public bool CredentialAutologon { get; protected set; }

        public string EffectiveUsername { get; protected set; }

        public string EffectivePassword { get; protected set; }

        public event EventHandler<WebNavigatingEventArgs> Navigating;

        public event EventHandler<WebNavigatedEventArgs> Navigated;

      
        public event EventHandler GoBackRequested;

        public event EventHandler GoForwardRequested;

        public event EventHandler ReloadRequested;

        public event EventHandler StopRequested;

        public event EventHandler<string> EvalRequested;
        
        /// <summary>
        /// When Source changes, the new source gets this view's binding context, so bindings
        /// declared on the source resolve against the same context as the view. A null source is
        /// skipped. The base call comes last, so property-changed listeners already see the source
        /// wired up.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == CustomWebView.SourceProperty.PropertyName)
            {
                var source = Source;
                if (source != null)
                    BindableObject.SetInheritedBindingContext(source, BindingContext);
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// This re-runs the Source branch above so the binding context is applied again. Its
        /// signature matches EventHandler, so it can be attached to a change event.
        /// </summary>
        protected void OnSourceChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(CustomWebView.SourceProperty.PropertyName);
        }
              

        public void Eval(string script)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke. The other raise
            // methods use the same pattern.
            var evalRequested = EvalRequested;
            if (evalRequested == null)
                return;

            evalRequested(this, script);
        }
    

        public void GoBack()
        {
            var goBackRequested = GoBackRequested;
            if (goBackRequested == null)
                return;

            goBackRequested(this, EventArgs.Empty);
        }

        public void GoForward()
        {
            var goForwardRequested = GoForwardRequested;
            if (goForwardRequested == null)
                return;

            goForwardRequested(this, EventArgs.Empty);
        }

        public void Reload()
        {
            var handler = ReloadRequested;
            if (handler == null)
                return;

            handler(this, EventArgs.Empty);
        }

        public void Stop()
        {
            var handler = StopRequested;
            if (handler == null)
                return;

            handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// These are public so code outside the control can report navigation progress to its
        /// subscribers.
        /// </summary>
        public void RaiseNavigating(WebNavigatingEventArgs args)
        {
            var webViewNavigatingHandler = Navigating;
            if (webViewNavigatingHandler == null)
                return;

            webViewNavigatingHandler(this, args);
        }

        public void RaiseNavigated(WebNavigatedEventArgs args)
        {
            var webViewNavigatedHandler = Navigated;
            if (webViewNavigatedHandler == null)
                return;

            webViewNavigatedHandler(this, args);
        }

        /// <summary>
        /// By default an invalid certificate is not trusted unless a subclass overrides this.
        /// </summary>
        public virtual Task<bool> TrustInvalidCertificate(string title, string host, string certHost)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// By default the result is null, meaning no credential is offered.
        /// </summary>
        public virtual Task<SelectedCredential> GetCredentials(string text, string username, string password)
        {
            return Task.FromResult<SelectedCredential>(null);
        }
    }
}
