/*
 * Resource dictionary whose entries come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorsAndroidLight : ResourceDictionary, IXamlComponent
    {
        public ColorsAndroidLight()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
