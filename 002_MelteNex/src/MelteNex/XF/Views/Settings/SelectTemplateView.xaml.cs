using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MelteNex.XF.Views.Controls;

namespace MelteNex.XF.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectTemplateView : ContentView
    {
        /// <summary>
        /// BindingContext must expose Templates, CustomTemplates, HasCustomTemplates,
        /// SelectTemplateCommand and ButtonCommand.
        /// </summary>
        public SelectTemplateView()
        {
            InitializeComponent();
        }
    }
}
