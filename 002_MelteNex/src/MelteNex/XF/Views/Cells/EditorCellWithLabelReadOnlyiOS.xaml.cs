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
            // Title is read.
            var bt = (EditorCell)BindingContext;
            // Title and Text are read at tap time.
            await App.CurrentMasterDetailPage.Detail.Navigation.PushModalAsync(new TextPage(new TextPageViewModel
            {
                Title = bt.Title,
                Text = bt.Text
            }));
        }
    }
}
