/*
 * Content view whose layout comes from XAML compiled at build time, loaded in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TwoQuestionsView : ContentView
    {
        public TwoQuestionsView()
        {
            // Builds the XAML-declared elements, so named child fields are null until this runs.
            InitializeComponent();
        }
    }
}
