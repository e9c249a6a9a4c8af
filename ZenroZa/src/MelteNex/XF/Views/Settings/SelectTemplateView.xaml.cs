using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MelteNex.XF.Views.Controls;

namespace MelteNex.XF.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectTemplateView : ContentView
    {
        /// <summary>
        /// BindingContext must expose BuiltInTemplates, CustomTemplates, HasCustomTemplates,
        /// SelectTemplateCommand and OpenSelectedTemplate.
        /// </summary>
        public SelectTemplateView()
        {
            InitializeComponent();
        }
    }
}
