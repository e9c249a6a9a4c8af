// Stand-in for the Android WebView types the Android head calls; loads are recorded and reported to the client, no page is fetched or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public enum ClientError
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }
    }

    public class WebView : Android.Views.ViewGroup
    {
        readonly List<string> history = new List<string>();
        int index = -1;
        WebViewClient client;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url => index >= 0 ? history[index] : null;

        public string Title => null;

        public int ContentHeight => 0;

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
        }

        public void RemoveJavascriptInterface(string name)
        {
        }

        public void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                return;
            Navigate(url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Navigate(baseUrl ?? "about:blank");
        }

        public void StopLoading()
        {
        }

        public void Reload()
        {
            if (index >= 0)
                Load(history[index]);
        }

        public bool CanGoBack()
        {
            return index > 0;
        }

        public bool CanGoForward()
        {
            return index < history.Count - 1;
        }

        public void GoBack()
        {
            if (CanGoBack())
                Load(history[--index]);
        }

        public void GoForward()
        {
            if (CanGoForward())
                Load(history[++index]);
        }

        void Navigate(string url)
        {
            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index = history.Count - 1;
            Load(url);
        }

        void Load(string url)
        {
            client?.OnPageStarted(this, url, null);
            client?.OnPageFinished(this, url);
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            handler.Cancel();
        }

        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            handler.Cancel();
        }

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
        }

        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            return false;
        }

        public virtual bool OnJsConfirm(WebView view, string url, string message, JsResult result)
        {
            return false;
        }

        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage)
        {
            return false;
        }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public virtual void Proceed()
        {
        }

        public virtual void Cancel()
        {
        }
    }

    public class HttpAuthHandler : Java.Lang.Object
    {
        public virtual void Proceed(string username, string password)
        {
        }

        public virtual void Cancel()
        {
        }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public int StatusCode { get; }

        public string ReasonPhrase { get; }
    }

    public abstract class WebResourceError : Java.Lang.Object
    {
        public abstract ClientError ErrorCode { get; }

        public abstract string Description { get; }
    }

    public class JsResult : Java.Lang.Object
    {
        public virtual void Confirm()
        {
        }

        public virtual void Cancel()
        {
        }
    }

    public class ConsoleMessage : Java.Lang.Object
    {
        public string SourceId()
        {
            return null;
        }

        public int LineNumber()
        {
            return 0;
        }

        public string Message()
        {
            return null;
        }
    }

    public static class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }
}

namespace Android.Net.Http
{
    public class SslCertificate : Java.Lang.Object
    {
        public Java.Security.Cert.X509Certificate X509Certificate { get; }
    }

    public class SslError : Java.Lang.Object
    {
        public string Url { get; }

        public int PrimaryError { get; }

        public SslCertificate Certificate { get; }
    }
}
