/*
 * Lets the user pick a stored credential from a list of display strings whose first entry stands
 * for no credential. The constructor loads the credentials from the resolved RoyalStore, builds
 * one label each, puts the no-credential text at index 0 and selects it. Choosing a label maps it
 * back to the credential object through SelectedCredential. GetValues completes with true on OK
 * and false on Cancel; the caller then reads SelectedCredential, Username and Password.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TaltaBex;
using XLabs.Ioc;

using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Popups
{
    public class SelectCredentialViewModel : PopupBaseViewModel
    {
        private TaskCompletionSource<bool> resultSource =
            new TaskCompletionSource<bool>();

        private IList<RoyalCredential> credentialList;

        /// <summary>
        /// Text for popup
        /// </summary>
        private string text;
        public virtual string Text
        {
            get => text;
            set => text = value;
        }

        private IList<string> credentials;
        public IList<string> Credentials
        {
            get => credentials;
            set => credentials = value;
        }

        private string selectedCredentialString;
        public virtual string SelectedCredentialString
        {
            get => selectedCredentialString;
            set
            {
                SetProperty(ref selectedCredentialString, value);
                var index = Credentials.IndexOf(value);
                // Credentials is credentialList shifted by one, so index 2 maps to
                // credentialList[1]. Index 0, the no-credential entry, and -1, a string not in the
                // list, both give null. With duplicate labels, IndexOf finds the first, so a later
                // credential with the same label is never chosen.
                SelectedCredential = index < 1 ? null : credentialList[index - 1];
            }
        }


        private RoyalCredential selectedCredential;
        public virtual RoyalCredential SelectedCredential
        {
            get => selectedCredential;
            set => SetProperty(ref selectedCredential, value);
        }

        private string username;
        public virtual string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        private string password;
        public virtual string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }
        #region Constructors

        public SelectCredentialViewModel()
        {
            credentialList = Resolver.Resolve<RoyalStore>().GetObjectList<RoyalCredential>();
            var credentials = credentialList
                .Select(c => string.IsNullOrWhiteSpace(c.EffectiveUsername) ? c.Name : c.Name+" ("+c.EffectiveUsername+")").ToList();
            credentials.Insert(0, NoCredentialText.Get());
            // Credentials must be assigned before SelectedCredentialString, because that setter
            // calls IndexOf on it.
            Credentials = credentials;
            SelectedCredentialString = credentials[0];
            OKCommand = new Command(() => OK());
            CancelCommand = new Command(() => Cancel());
        }
        #endregion
        public Task<bool> GetValues()
        {
            return resultSource.Task;
        }

        void OK()
        {
            resultSource.SetResult(true);
        }

        void Cancel()
        {
            resultSource.SetResult(false);
        }
    }
}
