/*
 * Settings page whose buttons each ask a localized yes/no question through ConfirmDialogService
 * and, on Yes, execute a command of the TemplateViewModel held in BindingContext. The cancel
 * button runs the view model's Command, and the OK button runs its CopyTemplateCommand.
 */
namespace MelteNex.XF.Views.Settings
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplatePageAndroid : ContentPage
    {
        #region Constructors

        public TemplatePageAndroid()
        {
            // Loads the compiled XAML, which creates the page's controls and connects the button
            // handlers.
            InitializeComponent();
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// Leaving the page always commits the edits through PageDisappearing. BindingContext
        /// must be a TemplateViewModel or the cast throws.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ((ViewModels.Settings.TemplateViewModel)BindingContext).PageDisappearing();
        }

        #endregion


        #region Buttons

        private async void btCancel_Clicked(object sender, System.EventArgs args)
        {
            // The cast runs before the dialog, so a wrong BindingContext throws without asking the
            // user anything.
            var viewModel = (ViewModels.Settings.TemplateViewModel)BindingContext;

            var cancel = await ConfirmDialogService.ConfirmAsync("ObjectPersister_Dialog_ConfirmCancel".Localize(), "DialogTitle_Question".Localize(), "DialogButton_Yes".Localize(), "DialogButton_No".Localize());
            if (cancel)
            {
                // Reached only on a Yes answer; the command receives a null parameter.
                viewModel.Command.Execute(null);
            }
        }

        private async void btOk_Clicked(object sender, System.EventArgs args)
        {
            // CopyTemplateCommand runs only on Yes; No changes nothing.
            var cancel = await ConfirmDialogService.ConfirmAsync("ObjectPersister_Dialog_ConfirmCopy".Localize(), "DialogTitle_Question".Localize(), "DialogButton_Yes".Localize(), "DialogButton_No".Localize());
            // Despite its name, cancel is true when the user picked Yes to the copy question.
            if (cancel)
            {
                ((ViewModels.Settings.TemplateViewModel)BindingContext).CopyTemplateCommand.Execute(null);
            }
        }

        #endregion
    }
}
