/*
 * Code-behind for a password input: a toggle switches the entry between masked and plain text.
 * Once the view is attached, it finds its enclosing ContentPage and focuses the entry each time
 * that page appears.
 */
using Xamarin.Forms;
using MelteNex.XF.Helpers;

namespace MelteNex.XF.Views.Popups
{
    public partial class PasswordFormView
    {
        public PasswordFormView ()
        {
            InitializeComponent ();
        }

        private void OnToggled(object sender, ToggledEventArgs e)
        {
            // Switching the toggle on reveals the text, so masking is the inverse of the toggle
            // value.
            Entry.IsPassword = !e.Value;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            var parentContentPage = this.FindParent<ContentPage>();
            // If no enclosing ContentPage is found, no handler is attached and the entry is never
            // focused automatically.
            if (parentContentPage != null)
            {
                parentContentPage.Appearing += OnAppearing;
            }
        }

        private void OnAppearing(object sender, System.EventArgs e)
        {
            Entry?.Focus();
        }
    }
}
