/*
 * Shows a web connection in an Android WebView: it loads the view model's connection URL, can
 * route traffic through a proxy, and injects a username autofill script. CreateNativeControl
 * registers a JavaScript bridge and caches the autofill script when a username exists.
 * OnPageNavigated runs the cached script after each navigation until the page reports back through
 * the bridge and EvaluateScript drops it. Proxy state is tracked in _isProxySet, which LoadSource
 * and Dispose drive through UpdateProxy, and SetWebViewProxy applies the proxy by reflecting into
 * the application context's registered receivers.
 */
using System;
using System.Collections;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Java.Interop;
using TaltaBex;
using MelteNex.XF.ViewModels;
using MelteNex.XF.Views.Controls;
using RoyalUtils;
using Xamarin.Forms;

[assembly: ExportRenderer (typeof (WebConnectionView), typeof (AndroidWebConnectionRenderer))]

internal class AndroidWebConnectionRenderer : CustomWebViewRenderer
{
    /// <summary>
    /// When true, a failed autofill result keeps the cached script so it runs again on later
    /// navigations; it is copied from the view model's retry setting.
    /// </summary>
    private bool _shouldAutofillUsername;
    /// <summary>
    /// Script run after each page navigation; null or empty means nothing is injected, and
    /// EvaluateScript sets it to null once it should stop.
    /// </summary>
    private string _autofillValue;

    /// <summary>
    /// True only after SetWebViewProxy reported success in setting a proxy; UpdateProxy uses it to
    /// skip a second set and to skip clearing when nothing was set.
    /// </summary>
    private bool _isProxySet;
    protected new WebConnectionView Element => (WebConnectionView) base.Element;

    /// <summary>
    /// Null while no element is attached or when the binding context is of another type.
    /// </summary>
    private WebConnectionViewModel WebConnectionVm => base.Element?.BindingContext as WebConnectionViewModel;

    public AndroidWebConnectionRenderer (global::Android.Content.Context context) : base (context)
    {
    }

    protected override Android.Webkit.WebView CreateNativeControl ()
    {
        Android.Webkit.WebView webView = base.CreateNativeControl ();

        // Autofill is wired up only when the view model has a non-empty username; otherwise no
        // bridge is registered and no script is cached.
        if (!string.IsNullOrEmpty(WebConnectionVm?.EffectiveUsername))
        {
            _shouldAutofillUsername = WebConnectionVm.RetryAutoFillUntilSuccess;

            // Page scripts reach the bridge under the name "Android", the same name Dispose
            // removes.
            webView.AddJavascriptInterface (new AutoFillBridge (this), "Android");
            
            try
            {
                // If building the script throws, the error is logged and _autofillValue stays
                // null, so the page still loads, just without autofill.
                _autofillValue = WebConnectionVm.GetAutoFillContentScript();
            }
            catch (Exception ex)
            {
                RoyalLog.Exception ("WebConnectionViewRenderer.OnElementChanged", null, null, RoyalLogEntry.Severities.Error, null, ex);
            }
        }

        return webView;
    }

    protected override void Dispose (bool disposing)
    {
        if (disposing)
        {
            Control?.RemoveJavascriptInterface ("Android");
            if (WebConnectionVm != null)
            {
                ViewModelDisposer.Dispose(WebConnectionVm);
            }
            if (WebConnectionVm != null)
            {
                ConnectionCleanup.Run(WebConnectionVm);
            }
            // Passing -1 asks UpdateProxy to clear the proxy, which it does only if this renderer
            // had set one.
            UpdateProxy (-1);
        }

        base.Dispose (disposing);
    }

    protected override void SubscribeToElementEvents ()
    {
        base.SubscribeToElementEvents ();
        // Paired with UnsubscribeFromElementEvents, which detaches the handler only when the
        // element given there is a WebConnectionView.
        Element.AutoFillRequested += OnAutoFillRequested;
    }

    protected override void UnsubscribeFromElementEvents (CustomWebView element)
    {
        if (element is WebConnectionView view)
        {
            view.AutoFillRequested -= OnAutoFillRequested;
        }

        base.UnsubscribeFromElementEvents (element);
    }

    protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged (sender, e);

        // Only a change of the connection URL property triggers a reload; other property changes
        // are left to the base renderer.
        if (e.PropertyName == WebConnectionView.ConnectionUrlProperty.PropertyName)
        {
            LoadSource ();
        }
    }

    protected override void LoadSource ()
    {
        string uri = WebConnectionVm.ConnectionUrl;

        // A null URL leaves the web view unloaded and the proxy untouched.
        if (uri == null)
        {
            return;
        }

        // -1 means no proxy.
        if (WebConnectionVm.ProxyPort != -1)
        {
            // The proxy is applied before LoadUrlSource, so the switch happens ahead of the load.
            UpdateProxy (WebConnectionVm.ProxyPort);
        }

        LoadUrlSource (uri);
        UpdateNavigationState ();
    }

    /// <summary>
    /// Ports at or below -1 clear the proxy; any other port sets it with the host from resources.
    /// For example, port 8080 with _isProxySet false logs and sets it, and a later call with any
    /// port of 0 or more returns early until a clear succeeds.
    /// </summary>
    private void UpdateProxy (int port)
    {
        string host = StringResources.Lookup (21841);

        if (port <= -1)
        {
            if (!_isProxySet)
            {
                return;
            }

            // If clearing fails, _isProxySet stays true so a later clear call tries again.
            if (SetWebViewProxy (null, port))
            {
                _isProxySet = false;
            }
            return;
        }

        if (_isProxySet)
        {
            return;
        }

        RoyalLog.Entry (string.Format (StringResources.Lookup (21675), host, port), null, null, RoyalLogEntry.Severities.Information);
        // A failed set leaves _isProxySet false, so the next LoadSource with a proxy port tries
        // again.
        _isProxySet = SetWebViewProxy (host, port);
    }

    /// <summary>
    /// Sets or clears the proxy used by the web view by notifying the registered receiver.
    /// </summary>
    private bool SetWebViewProxy (string host, int port)
    {
        // Reads a field of the application context by reflection, then a map field on that object
        // whose values hold the registered receivers.
        Context context = Context.ApplicationContext;
        try
        {
            Java.Lang.Object loadedApk = ReflectionHelpers.GetFieldValue (context, StringResources.Lookup (21552));
            global::Android.Util.ArrayMap receiverMap = (global::Android.Util.ArrayMap) ReflectionHelpers.GetFieldValue (loadedApk, StringResources.Lookup (21517));
            ICollection receiverInstances = receiverMap.Values ();
            foreach (object receiverInstance in receiverInstances)
            {
                ICollection receivers;
                // Each map value can surface as an ArrayMap or as a JavaDictionary; in both cases
                // its keys are the receiver objects.
                if (receiverInstance is global::Android.Util.ArrayMap receiverMapOfClasses)
                {
                    receivers = receiverMapOfClasses.KeySet ();
                }
                else if (receiverInstance is global::Android.Runtime.JavaDictionary receiverDictionary)
                {
                    receivers = receiverDictionary.Keys;
                }
                else
                {
                    receivers = null;
                }

                // A value of any other shape is logged and skipped instead of ending the search.
                if (receivers == null)
                {
                    RoyalLog.Entry (string.Concat ("Unable to detect any receiver.", receiverInstance.GetType ().FullName, StringResources.Lookup (21608)), null, null, RoyalLogEntry.Severities.Error);
                    continue;
                }

                foreach (object receiverO in receivers)
                {
                    Java.Lang.Object javaObject = (Java.Lang.Object) receiverO;
                    string className = javaObject.Class.Name;
                    // Only receivers whose Java class name contains "ReceiverBackend" are used;
                    // all others are skipped.
                    if (!className.Contains ("ReceiverBackend"))
                    {
                        continue;
                    }

                    global::Android.OS.IParcelable proxyInfo = null;
                    // Port 0 or below clears the two system properties and sends a null proxy
                    // info; a positive port sets them and builds a direct ProxyInfo for host and
                    // port.
                    if (port <= 0)
                    {
                        Java.Lang.JavaSystem.ClearProperty (StringResources.Lookup (22487));
                        Java.Lang.JavaSystem.ClearProperty (StringResources.Lookup (22308));
                    }
                    else
                    {
                        Java.Lang.JavaSystem.SetProperty (StringResources.Lookup (22487), host);
                        Java.Lang.JavaSystem.SetProperty (StringResources.Lookup (22308), port.ToString ());
                        proxyInfo = ProxyInfo.BuildDirectProxy (host, port);
                    }
                    RoyalLog.Entry (string.Concat (StringResources.Lookup (22325), className, StringResources.Lookup (22272)), null, null, RoyalLogEntry.Severities.Verbose);

                    Intent intent = new Intent ("de.example.pendo.action.INJECT");
                    intent.PutExtra (StringResources.Lookup (22375), proxyInfo);
                    // The command goes to the first matching receiver only, and true is returned
                    // right after the reflective call without checking its outcome.
                    ReflectionHelpers.InvokeMethod (javaObject, "ProcessCommand", new Java.Lang.Object[] {context, intent});
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            // Any reflection, cast or Java failure on this path is logged and turned into a false
            // result.
            RoyalLog.Exception ("Error while setting username to from autofill: " + ex.Message, null, null, RoyalLogEntry.Severities.Error, null, ex);
        }
        // Also reached when no receiver with a matching class name was found.
        return false;
    }

    protected override void OnPageNavigated ()
    {
        base.OnPageNavigated ();

        // Runs after every navigation while a script is cached; EvaluateScript decides when to
        // stop.
        if (!string.IsNullOrEmpty (_autofillValue))
        {
            base.EvaluateScript (_autofillValue);
        }
    }

    private void OnAutoFillRequested (object sender, EventArgs e)
    {
        // A manual request builds a fresh script each time and does not touch the cached value.
        string script = WebConnectionVm.GetAutoFillContentScript();

        if (!string.IsNullOrEmpty (script))
        {
            base.EvaluateScript (script);
        }
    }

    /// <summary>
    /// Receives the URL reported by the page through the bridge; it hides the base EvaluateScript,
    /// so the script runs elsewhere call base.EvaluateScript directly.
    /// </summary>
    public new void EvaluateScript (string url)
    {
        if (url == null)
        {
            return;
        }

        bool autoFillSuccessful = WebConnectionVm.WasAutoFillSuccessful (url);
        if (autoFillSuccessful)
        {
            RoyalLog.Entry ("WritePasswordSent : Receiver data broker signaled as failed", null, null, RoyalLogEntry.Severities.Verbose);
        }

        // With retry off, the cache is cleared after the first report whatever its result; with
        // retry on, a failure keeps it for the next navigation and a success clears it.
        if (!_shouldAutofillUsername || autoFillSuccessful)
        {
            _autofillValue = null;
        }
    }

    internal class AutoFillBridge : Java.Lang.Object
    {
        /// <summary>
        /// Held weakly, so the bridge object the WebView keeps does not keep the renderer alive;
        /// once it is collected, callbacks are ignored.
        /// </summary>
        private readonly WeakReference<AndroidWebConnectionRenderer> _weakRenderer;

        public AutoFillBridge (AndroidWebConnectionRenderer r)
        {
            _weakRenderer = new WeakReference<AndroidWebConnectionRenderer> (r);
        }

        /// <summary>
        /// Page JavaScript calls this as Android.AutoFillResultReceived(url).
        /// </summary>
        [JavascriptInterface]
        [Export ("AutoFillResultReceived")]
        public void ReceiveAutoFillResult (string url)
        {
            if (!_weakRenderer.TryGetTarget (out AndroidWebConnectionRenderer renderer))
            {
                return;
            }

            renderer.EvaluateScript (url);
        }
    }
}
