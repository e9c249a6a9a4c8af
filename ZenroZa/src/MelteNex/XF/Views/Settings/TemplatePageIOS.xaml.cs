/*
 * Code-behind for a Xamarin.Forms settings page that shapes its table view to what the bound
 * TemplateViewModel reports. When the binding context is set, sections are kept or removed and
 * descriptions are added at computed positions. The tap handlers ask the user to confirm before
 * running the view model's key commands, and leaving the page is passed on to the view model.
 */
namespace MelteNex.XF.Views.Settings
{
    using System;
    using MelteNex.XF.Resources;
    using MelteNex.XF.ViewModels.Settings;
    using MelteNex.XF.Views.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplatePageIOS: ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatePageIOS"/> class.
        /// </summary>
        public TemplatePageIOS()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext is TemplateViewModel vm)
            {
                // i is the position passed to AddDescription for the key section; it starts at 2
                // and becomes 3 only when the certificate section stays and takes position 2. For
                // example, with a certificate the descriptions go to 2, 3 and 4, and without one
                // they go to 2 and 3.
                int i = 2;
                if (vm.GetCert())
                {
                    this.settingsTableView.AddDescription(2, Texts.CRT_PUBLIC_KEY);
                    i++;
                }
                else
                {
                    this.settingsTableView.Root.Remove(this.certificateSection);
                }

                if (!vm.GetPublicKey())
                {
                    this.settingsTableView.AddDescription(i, Texts.not_supported_now);
                }
                else
                {
                    // When GetPublicKey is true, the row at index 1 of keySection is removed
                    // before its description is added.
                    this.keySection.RemoveAt(1);
                    this.settingsTableView.AddDescription(i, Texts.secret_key_read);
                }

                if (vm.CryptKeyHostEnabled())
                {
                    // The crypt keys description goes one position after the key section's, with
                    // iOS-specific text on iOS.
                    this.settingsTableView.AddDescription(i + 1, Device.RuntimePlatform == Device.iOS ? Texts.crypt_keys_ios : Texts.crypt_keys);
                }
                else
                {
                    this.settingsTableView.Root.Remove(this.cryptKeysSection);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnDisappearing()
        {
            // Lets the view model react to the page leaving the screen.
            base.OnDisappearing();
            (this.BindingContext as TemplateViewModel).PageDisappearing();
        }

        /// <summary>
        /// Called when [public key clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void OnPublicKeyClicked(object sender, EventArgs e)
        {
            if (!(this.BindingContext is TemplateViewModel vm))
            {
                return;
            }

            // vm.Name is the dialog title, and the regenerate command runs only when the user
            // picks YES.
            if (await ConfirmDialogService.ConfirmAsync(vm.Name, Texts.REGENERATE_SSH_KEY_QUESTION, Texts.YES, Texts.NO))
            {
                vm.RegenerateKeyCommand.Execute(null);
            }
        }

        /// <summary>
        /// Called when [secret key clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void OnSecretKeyClicked(object sender, EventArgs e)
        {
            if (!(this.BindingContext is TemplateViewModel vm))
            {
                return;
            }

            // The action sheet has no cancel button and one destructive button, and the returned
            // button text is compared, so any other result runs nothing.
            if (await DisplayActionSheet(Texts.SECRET_KEYS_SELECT_ACTION, null, Texts.DELETE_SECRET_KEYS) == Texts.DELETE_SECRET_KEYS)
            {
                vm.DeleteSecretKeysCommand.Execute(null);
            }
        }
    }
}
