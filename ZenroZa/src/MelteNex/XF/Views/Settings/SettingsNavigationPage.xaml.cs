/*
 * Builds a settings menu page in code: three titled table sections of menu cells, whose text,
 * icons and command parameters are all looked up by integer id. Each cell binds its command by
 * path, so taps reach whatever command the page's binding context supplies.
 */
using MelteNex.XF.MarkupExtensions;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    public class SettingsNavigationPage : Xamarin.Forms.ContentPage
    {
        public SettingsNavigationPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Title = Localized(51893);
            SetDynamicResource(BackgroundColorProperty, StringResources.Lookup(50439));

            var generalSection = new TableSection
            {
                Title = Localized(51893)
            };
            generalSection.Add(CreateCell(50452, Icon(50547), 50513));

            var secondSection = new TableSection
            {
                Title = Localized(50337)
            };
            secondSection.Add(CreateCell(50312, StringResources.Lookup(50325), 50406));
            secondSection.Add(CreateCell(50418, StringResources.Lookup(50399), 50208));
            secondSection.Add(CreateCell(50236, StringResources.Lookup(50204), 50273));

            var thirdSection = new TableSection
            {
                Title = Localized(50288)
            };
            thirdSection.Add(CreateCell(50295, Icon(50288), 50259));
            thirdSection.Add(CreateCell(51107, Icon(51107), 51107));
            thirdSection.Add(CreateCell(51111, StringResources.Lookup(51124), 51093));
            thirdSection.Add(CreateCell(51173, StringResources.Lookup(51184), 51191));
            thirdSection.Add(CreateCell(51141, Icon(51158), 50989));

            var root = new TableRoot();
            root.Add(generalSection);
            root.Add(secondSection);
            root.Add(thirdSection);

            var tableView = new CustomTableView
            {
                Intent = TableIntent.Settings,
                ShowSeperators = false
            };
            tableView.Root = root;

            var layout = new StackLayout();
            layout.Children.Add(tableView);

            Content = layout;
        }

        private static SettingsMenuCell CreateCell(int textId, ImageSource imageSource, int parameterId)
        {
            var cell = new SettingsMenuCell
            {
                Text = Localized(textId),
                ImageSource = imageSource
            };
            // The command is bound by a path rather than set directly, so it is resolved from the
            // cell's binding context.
            cell.SetBinding(TextCell.CommandProperty, StringResources.Lookup(50506));
            cell.CommandParameter = StringResources.Lookup(parameterId);
            return cell;
        }

        private static string Localized(int textId)
        {
            var extension = new StringExtension
            {
                Text = StringResources.Lookup(textId)
            };
            // Runs the markup extension outside XAML, passing no service provider.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private static ImageSource Icon(int nameId)
        {
            var extension = new ImageExtension
            {
                Size = StringResources.Lookup(50558),
                Name = StringResources.Lookup(nameId)
            };
            return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
