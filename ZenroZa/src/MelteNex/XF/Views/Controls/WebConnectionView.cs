using System;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class WebConnectionView : CustomWebView
    {
        public static readonly BindableProperty ProxyPortProperty = BindableProperty.Create(nameof(ProxyPort), typeof(int), typeof(WebConnectionView), -1);
        public static readonly BindableProperty ConnectionUrlProperty = BindableProperty.Create(nameof(ConnectionUrl), typeof(string), typeof(WebConnectionView), null);

        public int ProxyPort
        {
            get => (int)GetValue(ProxyPortProperty);
            set => SetValue(ProxyPortProperty, value);
        }

        public string ConnectionUrl
        {
            get => (string)GetValue(ConnectionUrlProperty);
            set => SetValue(ConnectionUrlProperty, value);
        }

        public event EventHandler AutoFillRequested;

        public void AutoFill()
        {
            AutoFillRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
