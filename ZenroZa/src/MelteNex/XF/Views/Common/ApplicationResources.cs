using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MelteNex.XF.Views.Common
{
    /// <summary>
    /// The colours, styles and sizes the pages look up by key in the application's resources.
    /// </summary>
    public class ApplicationResources : ResourceDictionary
    {
        public ApplicationResources()
        {
            foreach (var key in new[] { "PageBackgroundColor", "BackgroundColor", "BackgroundColorKey", "colorBackground", "MainPage", "CellBackgroundColor",
                "EntryBackgroundColor", "FrameBackgroundColor", "PopupBackgroundColor", "PopupTitleBackgroundColor", "PlaceholderBackgroundColor", "SecondaryColorBGDarkModeDL" })
                Add(key, Color.White);
            foreach (var key in new[] { "TextColor", "ForegroundColor", "EditorTextColor", "PopupTitleTextColor", "BackgroundDarkColor" })
                Add(key, Color.Black);
            foreach (var key in new[] { "BorderColor", "FrameOutlineColor", "FrameBorderColor", "OutlineColor", "SeparatorColor" })
                Add(key, Color.LightGray);
            Add("PopupButtonBarColor", Color.WhiteSmoke);
            Add("AccentColor", Color.Accent);
            Add("ButtonBackgroundColor", Color.Accent);
            Add("ButtonTextColor", Color.White);
            Add("ButtonForegroundColor", Color.White);
            Add("TSDDarkBlue", Color.DarkBlue);

            Add("ImageColumnWidth", 40d);
            Add("timeConverter", 40d);

            foreach (var key in new[] { "LabelStyle", "SwitchLabelStyle", "PopupQuestionStyle", "RowLabelStyle", "SelectRowLabelStyle" })
                Add(key, TextStyle());
            var header = TextStyle();
            header.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            Add("HeaderLabelStyle", header);
            Add("SectionHeaderLabelStyle", header);

            foreach (var key in new[] { "PopupContentStyle", "PopupStackLayoutStyle", "TSDLightEntryStyle" })
                Add(key, new Style(typeof(StackLayout)) { Setters = { new Setter { Property = Layout.PaddingProperty, Value = new Thickness(16) } } });
            foreach (var key in new[] { "SectionStyle", "SectionRowStyle", "SectionStackStyle" })
                Add(key, CellStyle(typeof(StackLayout)));
            Add("SelectRowGridStyle", CellStyle(typeof(Grid)));
            Add("PickerStyle", new Style(typeof(Picker)) { Setters = { new Setter { Property = Picker.TextColorProperty, Value = new DynamicResource("TextColor") } } });

            foreach (var id in new[] { 54825, 54811, 54874 })
                Add(StringResources.Lookup(id), new Style(typeof(Label)));
            foreach (var id in new[] { 54889, 54886, 60972 })
                Add(StringResources.Lookup(id), new Style(typeof(StackLayout)));
            Add(StringResources.Lookup(53753), new Style(typeof(Picker)));
            Add(StringResources.Lookup(45681), 40d);
        }

        static Style TextStyle() => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColor") } } };

        static Style CellStyle(System.Type type) => new Style(type) { Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("CellBackgroundColor") } } };
    }
}
