/*
 * Resource dictionary filled from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorsiOSDark : ResourceDictionary, IXamlComponent
    {
        public ColorsiOSDark()
        {
            // Loads the markup's entries into this dictionary.
            InitializeComponent();
        }
    }
}
