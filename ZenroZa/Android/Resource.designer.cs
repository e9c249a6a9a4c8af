// Ids of the resources in Android/Resources.
namespace MelteNex.XF.Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public const int SimpleButtonStyle = 0x7f030000;
            public const int stripColor = 0x7f030001;
            public const int stripHeightChecked = 0x7f030002;
            public const int stripHeightUnchecked = 0x7f030003;
        }

        public partial class Color
        {
            public const int app_theme = 0x7f050000;
            public const int colorPrimaryDark = 0x7f050001;
            public const int icon_tint = 0x7f0500da;
            public const int icon_tint_dark = 0x7f050022;
            public const int navigation_arrow = 0x7f050002;
            public const int white_300 = 0x7f050003;
        }

        public partial class Drawable
        {
            public const int contour1 = 0x7f070002;
            public const int navigation_arrow24x24 = 0x7f070003;
            public const int segemented_left_background = 0x7f070000;
            public const int segemented_right_background = 0x7f070001;
            public const int user = 0x7f070004;
        }

        public partial class Id
        {
            public const int bool_property_root = 0x7f080060;
            public const int bool_property_switch = 0x7f080062;
            public const int bool_property_text = 0x7f080061;
            public const int cell_root_view = 0x7f080000;
            public const int detail = 0x7f080001;
            public const int image = 0x7f080002;
            public const int property_h1_icon = 0x7f0801a3;
            public const int property_h1_label = 0x7f0801a4;
            public const int property_h1_root = 0x7f0801a2;
            public const int property_h2_root = 0x7f0801a5;
            public const int property_h2_title = 0x7f0801a6;
            public const int property_section_accessory = 0x7f080099;
            public const int property_section_detail = 0x7f080098;
            public const int property_section_root = 0x7f080097;
            public const int property_section_title = 0x7f08009a;
            public const int text = 0x7f080003;
            public const int text_property_detail = 0x7f08021d;
            public const int text_property_root = 0x7f08021b;
            public const int text_property_title = 0x7f08021c;
        }

        public partial class Layout
        {
            public const int bool_property_cell = 0x7f0b001c;
            public const int cell_navigation = 0x7f0b0002;
            public const int entry = 0x7f0b0034;
            public const int floating_action_button = 0x7f0b0036;
            public const int property_h1_cell = 0x7f0b0097;
            public const int property_h2_cell = 0x7f0b0098;
            public const int property_section_cell = 0x7f0b0023;
            public const int segmented_control = 0x7f0b0003;
            public const int Tabbar = 0x7f0b0000;
            public const int text_property_cell = 0x7f0b00b3;
            public const int Toolbar = 0x7f0b0001;
        }

        public partial class Style
        {
            public const int SegmentedControlOption_Default = 0x7f100000;
            public const int SplashTheme = 0x7f100001;
        }

        public partial class Styleable
        {
            public static int[] SegmentedControlOption = new int[] { 0x7f030001, 0x7f030002, 0x7f030003 };
            public const int SegmentedControlOption_stripColor = 0;
            public const int SegmentedControlOption_stripHeightChecked = 1;
            public const int SegmentedControlOption_stripHeightUnchecked = 2;
        }
    }
}

public partial class Resource : MelteNex.XF.Android.Resource
{
}
