/*
 * Builds a popup view from XAML and sets the secret entry's keyboard.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Popups {

    public partial class SelectCredentialView : ContentView {
        public SelectCredentialView() {
            InitializeComponent();
            // Needs InitializeComponent first; no flags disables capitalization, spellcheck and
            // suggestions.
            txtSecret.Keyboard = Keyboard.Create(KeyboardFlags.None);
        }
    }
}
