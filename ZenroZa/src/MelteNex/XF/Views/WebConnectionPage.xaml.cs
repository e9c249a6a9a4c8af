/*
 * Hosts a web view and keeps toolbar buttons for back, forward, reload/stop and autofill in step
 * with its state. The constructor subscribes to the web view's property changes, so the button
 * enabled states and the reload/stop icon follow loading and history changes, and OnAppearing
 * resyncs the enabled states. Enabling goes through the injected manager and is skipped when it is
 * null. Without a view model as binding context, the autofill button is removed and autofill
 * clicks do nothing.
 */
using System;
using Xamarin.Forms;
using MelteNex.XF.Interfaces;
using MelteNex.XF.ViewModels;
using MelteNex.XF.Views.Controls;
using MelteNex.XF.Connections;

namespace MelteNex.XF.Views
{
    public partial class WebConnectionPage : ContentPage
    {
        readonly IToolbarItemManager _toolbarItemManager;

        WebConnectionViewModel viewModel;

        IToolbarItemManager ToolbarItemManager => _toolbarItemManager;


        public WebConnectionPage(IToolbarItemManager toolbarItemManager)
        {
            // Must run before the subscription below, because it creates Webview and the toolbar
            // items.
            InitializeComponent();

            _toolbarItemManager = toolbarItemManager;

            Webview.PropertyChanged += Webview_PropertyChanged;
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context casts to null, but a non-null context of any other type throws
            // InvalidCastException.
            viewModel = (WebConnectionViewModel)BindingContext;

            if (null == viewModel)
            {
                // This page never adds the item back, even if a view model is bound later.
                ToolbarItems.Remove(BrowserAutoFill);
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The property-change handler only reacts to later changes, so the current state is
            // applied on each appearance.
            ToolbarItemManager?.SetEnabled(BrowserBack, Webview.CanGoBack);
            ToolbarItemManager?.SetEnabled(BrowserForward, Webview.CanGoForward);
        }


        void Webview_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs ev)
        {
            if (ev.PropertyName == CustomWebView.IsLoadingProperty.PropertyName)
            {
                // While a page loads, the button shows the stop icon; otherwise it shows the
                // reload icon.
                BrowserReloadStop.IconImageSource = Webview.IsLoading ? StopIconSource.Value : ReloadIconSource.Value;
            }

            if (ev.PropertyName == CustomWebView.CanGoBackProperty.PropertyName)
            {
                ToolbarItemManager?.SetEnabled(BrowserBack, Webview.CanGoBack);
            }

            if (ev.PropertyName == CustomWebView.CanGoForwardProperty.PropertyName)
            {
                ToolbarItemManager?.SetEnabled(BrowserForward, Webview.CanGoForward);
            }
        }


        public void BrowserBack_Clicked(object sender, EventArgs ev)
        {
            if (Webview.CanGoBack)
            {
                Webview.GoBack();
            }
        }


        public void BrowserForward_Clicked(object sender, EventArgs ev)
        {
            if (Webview.CanGoForward)
            {
                Webview.GoForward();
            }
        }


        public void BrowserReloadStop_Clicked(object sender, EventArgs ev)
        {
            // Uses the same IsLoading flag as the icon, so the click always matches the icon
            // shown.
            if (Webview.IsLoading)
            {
                Webview.Stop();
            }
            else
            {
                Webview.Reload();
            }
        }


        public void BrowserAutoFill_Clicked(object sender, EventArgs ev)
        {
            // Acts only when a view model is bound, in line with the removal in
            // OnBindingContextChanged.
            if (viewModel != null)
            {
                Webview.AutoFill();
            }
        }

    }
}
