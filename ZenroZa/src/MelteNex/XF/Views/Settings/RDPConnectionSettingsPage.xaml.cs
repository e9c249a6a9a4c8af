/*
 * Builds a settings page in code, with two pickers and a template selector bound to the page's
 * view model, and saves that view model's settings when the page is popped.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelteNex.XF.MarkupExtensions;

namespace MelteNex.XF.Views.Settings
{
    public class RDPConnectionSettingsPage : ContentPage, IPagePopped
    {
        public RDPConnectionSettingsPage()
        {
            InitializeComponent();
        }

        public void OnPagePopped()
        {
            // The cast throws unless BindingContext is an RDPConnectionSettingsViewModel.
            var vm = (MelteNex.XF.ViewModels.Settings.RDPConnectionSettingsViewModel)this.BindingContext;
            vm.SaveSettings(true);
        }

        /// <summary>
        /// One note label shows above the options on Android and the other below them on iOS, so
        /// each platform sees the note once.
        /// </summary>
        private void InitializeComponent()
        {
            Title = GetLocalizedText(StringResources.Lookup(55198));
            SetDynamicResource(BackgroundColorProperty, StringResources.Lookup(55011));

            var contentLayout = new StackLayout { Spacing = 0 };

            contentLayout.Children.Add(new Label
            {
                Text = GetLocalizedText(StringResources.Lookup(54987)),
                Style = GetStyle(StringResources.Lookup(54825))
            });

            contentLayout.Children.Add(new Label
            {
                Text = GetLocalizedText(StringResources.Lookup(54823)),
                Style = GetStyle(StringResources.Lookup(54811)),
                IsVisible = Device.RuntimePlatform == Device.Android
            });

            var optionsLayout = new StackLayout { Style = GetStyle(StringResources.Lookup(54889)) };

            var firstOptionLayout = new StackLayout
            {
                Style = GetStyle(StringResources.Lookup(54886)),
                Padding = new Thickness(15d, 5d)
            };
            firstOptionLayout.Children.Add(new Label
            {
                Text = GetLocalizedText(StringResources.Lookup(54898)),
                Style = GetStyle(StringResources.Lookup(54874))
            });
            var firstPicker = new Picker { Style = GetStyle(StringResources.Lookup(53753)) };
            firstPicker.SetBinding(Picker.ItemsSourceProperty, StringResources.Lookup(53677));
            firstPicker.SetBinding(Picker.SelectedIndexProperty, StringResources.Lookup(53646));
            firstOptionLayout.Children.Add(firstPicker);
            optionsLayout.Children.Add(firstOptionLayout);

            var secondOptionLayout = new StackLayout
            {
                Style = GetStyle(StringResources.Lookup(54886)),
                Padding = new Thickness(15d, 5d)
            };
            secondOptionLayout.Children.Add(new Label
            {
                Text = GetLocalizedText(StringResources.Lookup(53707)),
                Style = GetStyle(StringResources.Lookup(54874))
            });
            var secondPicker = new Picker { Style = GetStyle(StringResources.Lookup(53753)) };
            secondPicker.SetBinding(Picker.ItemsSourceProperty, StringResources.Lookup(53715));
            secondPicker.SetBinding(Picker.SelectedIndexProperty, StringResources.Lookup(53512));
            secondOptionLayout.Children.Add(secondPicker);
            optionsLayout.Children.Add(secondOptionLayout);

            contentLayout.Children.Add(optionsLayout);

            contentLayout.Children.Add(new Label
            {
                Text = GetLocalizedText(StringResources.Lookup(54823)),
                Style = GetStyle(StringResources.Lookup(54811)),
                IsVisible = Device.RuntimePlatform == Device.iOS
            });

            var templateView = new SelectTemplateView();
            templateView.SetBinding(BindingContextProperty, StringResources.Lookup(53607));
            contentLayout.Children.Add(templateView);

            Content = new ScrollView { Content = contentLayout };
        }

        private static string GetLocalizedText(string key)
        {
            return (string)((IMarkupExtension)new StringExtension { Text = key }).ProvideValue(null);
        }

        private static Style GetStyle(string key)
        {
            // The resource dictionary indexer throws if the key is missing.
            return (Style)Application.Current.Resources[key];
        }
    }
}
