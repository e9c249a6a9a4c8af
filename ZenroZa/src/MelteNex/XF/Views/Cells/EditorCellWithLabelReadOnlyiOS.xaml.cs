using MelteNex.XF.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditorCellWithLabelReadOnlyAndroid : Grid
    {
        public EditorCellWithLabelReadOnlyAndroid()
        {
            InitializeComponent();
        }

        private async void Tapped(object sender, System.EventArgs e)
        {
            // Throws unless BindingContext is an EditorCell; a null passes the cast but fails when
            // Label is read.
            var bt = (EditorCell)BindingContext;
            // Label and Text are read at tap time.
            await ModalNavigation.PushModalAsync(new TextPageViewModel
            {
                Title = bt.Label,
                Text = bt.Text
            }, true);
        }
    }
}
