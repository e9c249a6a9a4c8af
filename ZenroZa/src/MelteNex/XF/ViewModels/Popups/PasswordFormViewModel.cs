/*
 * Shows a password prompt whose answer the caller awaits through GetValues, which returns the task
 * of a single TaskCompletionSource created with the view model. The OK command passes the entered
 * Password to the verifier given to the constructor. When the verifier accepts it, the task
 * completes with the password and the remember choice. When it rejects it, an alert is shown, the
 * entry is cleared and the task stays pending so the user can retry. The Cancel command completes
 * the task with null, so callers must treat null as cancelled.
 */
using System;
using System.Threading.Tasks;

namespace MelteNex.XF.ViewModels.Popups
{
    //** Used to pass back dialog result values.
    /// <summary>
    /// Class PasswordDialogValues.
    /// </summary>
    public class PasswordDialogValues
    {
      public string Password;
        public bool RememberPassword;
    }

    public class PasswordFormViewModel : PopupBaseViewModel
    {
        private string passwordorkeyfileEntryText;
        private bool passwordorkeyfilerememberpasswordcheckBxVisible;
        private string passwordWrongTitle;
        private string passwordWrongText;
        private string passwordWrongButton;

        public virtual string Text
        { 
            get { return passwordorkeyfileEntryText; }
            set { passwordorkeyfileEntryText = value; }
        }

        public virtual bool RememberPasswordIsVisible
        {
            get { return passwordorkeyfilerememberpasswordcheckBxVisible; }
            set { passwordorkeyfilerememberpasswordcheckBxVisible = value; }
        }

        public virtual string PasswordWrongTitle
        {
            get { return passwordWrongTitle; }
            set { passwordWrongTitle = value; }
        }

        public virtual string PasswordWrongText
        {
            get { return passwordWrongText; }
            set { passwordWrongText = value; }
        }

        public virtual string PasswordWrongButton
        {
            get { return passwordWrongButton; }
            set { passwordWrongButton = value; }
        }

        private string passwordorkeyfiletext = string.Empty;

        public virtual string Password
        {
            get { return passwordorkeyfiletext; }
            set { SetProperty(ref passwordorkeyfiletext, value); }
        }

        /// <summary>
        /// Defaults to true, so the remember choice stays on unless the user clears it.
        /// </summary>
        private bool passwordorkeyfilerememberpassword = true;
        public virtual bool RememberPassword
        {
            get { return passwordorkeyfilerememberpassword; }
            set { SetProperty(ref passwordorkeyfilerememberpassword, value); }
        }

        private Func<string, bool> verifyPasswordFunction;
        /// <summary>
        /// Completed either by OK with a verified password or by Cancel; a TaskCompletionSource
        /// accepts one SetResult, and a second call throws InvalidOperationException.
        /// </summary>
        TaskCompletionSource<PasswordDialogValues> tcs = new TaskCompletionSource<PasswordDialogValues>();

        public PasswordFormViewModel(Func<string, bool> verifyPasswordFunction)
        {
            Text = MelteNex.XF.Resources.Texts.PROVIDE_PASSWORD;
            PasswordWrongTitle = MelteNex.XF.Resources.Texts.SAVING_PASSWORD_OR_KEYFILE_FAILED;
            PasswordWrongText = MelteNex.XF.Resources.Texts.PASSWORD_OR_KEYFILE_WRONG;
            PasswordWrongButton = MelteNex.XF.Resources.Texts.PASSWORD_OR_KEYFILE_WRONG_OK;
            RememberPasswordIsVisible = true;
            OKCommand = new Xamarin.Forms.Command(OnPasswordOK);
            CancelCommand = new Xamarin.Forms.Command(() =>
            {
                // Null tells whoever awaits GetValues that the prompt was cancelled.
                tcs.SetResult(null);
            });
            this.verifyPasswordFunction = verifyPasswordFunction;
        }

        public Task<PasswordDialogValues> GetValues()
        {
            return tcs.Task;
        }

        public void OnPasswordOK()
        {
            if (verifyPasswordFunction(Password))
            {
                // The return skips the clearing below, so an accepted password stays in the entry.
                tcs.SetResult(new PasswordDialogValues() { Password = Password, RememberPassword = RememberPassword }); ;
                return;
            }
            else
            {
                ViewsHelper.DisplayAlert(PasswordWrongTitle, PasswordWrongText, PasswordWrongButton);
            }
            // Reached only after a rejected password, and empties the entry for the next try.
            Password = string.Empty;
        }
    }
}
