/*
 * Builds an Android general-settings page in code: a label text-colour style, a title and a
 * background, then a table of five single-entry sections. Two sections hold clickable button
 * cells, and three hold a bound switch or picker in a labelled row. Every visible string comes
 * from an integer key resolved by Localize.
 */
using MelteNex.XF.MarkupExtensions;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    [XamlFilePath("Views\\Settings\\GeneralSettingsPageAndroid.xaml")]
    public class GeneralSettingsPageAndroid : GeneralSettingsPage
    {
        private SettingsTableView settingsTableView;

        public GeneralSettingsPageAndroid()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = new DynamicResource(StringResources.Lookup(10320))
            });
            var resources = new ResourceDictionary();
            resources.Add(labelStyle);
            Resources = resources;

            Title = Localize(10847);
            ((IDynamicResourceHandler)this).SetDynamicResource(BackgroundColorProperty, StringResources.Lookup(9657));

            settingsTableView = new SettingsTableView
            {
                Intent = TableIntent.Settings,
                ShowSeperators = false
            };

            var root = new TableRoot();

            var clearPasswordsCell = new ButtonCell
            {
                Text = Localize(9622),
                Description = Localize(9718)
            };
            clearPasswordsCell.Clicked += ClearPasswords_Clicked;
            var clearPasswordsSection = new TableSection(Localize(9654));
            clearPasswordsSection.Add(clearPasswordsCell);
            root.Add(clearPasswordsSection);

            var resetAllCell = new ButtonCell
            {
                Text = Localize(9485),
                Description = Localize(9582)
            };
            resetAllCell.Clicked += ResetAll_Clicked;
            var resetAllSection = new TableSection(Localize(9506));
            resetAllSection.Add(resetAllCell);
            root.Add(resetAllSection);

            var firstSwitch = new Switch();
            firstSwitch.SetBinding(Switch.IsToggledProperty, StringResources.Lookup(9370));
            var firstSwitchSection = new TableSection(Localize(9541));
            firstSwitchSection.Add(CreateSettingCell(9376, firstSwitch));
            root.Add(firstSwitchSection);

            var picker = new Picker();
            picker.SetBinding(Picker.ItemsSourceProperty, StringResources.Lookup(9258));
            picker.SetBinding(Picker.SelectedIndexProperty, StringResources.Lookup(9274));
            var pickerSection = new TableSection(Localize(9366));
            pickerSection.Add(CreateSettingCell(9463, picker));
            root.Add(pickerSection);

            var secondSwitch = new Switch();
            secondSwitch.SetBinding(Switch.IsToggledProperty, StringResources.Lookup(9291));
            var secondSwitchSection = new TableSection(Localize(9269));
            secondSwitchSection.Add(CreateSettingCell(9237, secondSwitch));
            root.Add(secondSwitchSection);

            settingsTableView.Root = root;
            Content = settingsTableView;
        }

        /// <summary>
        /// Makes a horizontal row with a word-wrapping label that takes the leading space and the
        /// given control placed at the end.
        /// </summary>
        private static ViewCell CreateSettingCell(int labelKey, View control)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16d, 8d)
            };

            layout.Children.Add(new Label
            {
                Text = Localize(labelKey),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(StringResources.Lookup(9349))
            });

            // Changes the caller's control in place, overriding any layout options it already had.
            control.HorizontalOptions = LayoutOptions.EndAndExpand;
            control.VerticalOptions = LayoutOptions.Center;
            layout.Children.Add(control);

            return new ViewCell { View = layout };
        }

        /// <summary>
        /// Looks up the key, then lets StringExtension produce the final text, passing a null
        /// service provider.
        /// </summary>
        private static string Localize(int key)
        {
            var extension = new StringExtension { Text = StringResources.Lookup(key) };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
