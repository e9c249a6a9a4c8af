/*
 * Resource dictionary whose contents are declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorsiOSLight : ResourceDictionary, IXamlComponent
    {
        public ColorsiOSLight()
        {
            // Populates the entries when the dictionary is constructed.
            InitializeComponent();
        }
    }
}
