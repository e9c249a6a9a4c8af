/*
 * Builds a support request email from the user's subject, ticket type and description, and reports
 * sending failures in a dialog. The three text properties gate sending through CanSend.
 * SendCommand resolves device details and the email service from the IoC resolver, appends app,
 * device, screen, memory and network details to the description, and attaches the compressed log.
 * The service's result string is then mapped to a translated message. Info is a web page view
 * model built from a bundled HTML document.
 */
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using RoyalUtils;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.ViewModels.Settings
{
    public class ContactSupportViewModel : ViewModel, INavigatable
    {
        private string _subject;
        public string Subject
        {
            get => _subject;
            set
            {
                // The CanSend change notice is raised only when the stored value actually changes,
                // so bound send buttons re-evaluate without redundant events; the same pattern
                // holds for TicketType and Description.
                if (SetProperty(ref _subject, value))
                    NotifyPropertyChanged(nameof(CanSend));
            }
        }

        private string _ticketType;
        public string TicketType
        {
            get => _ticketType;
            set
            {
                if (SetProperty(ref _ticketType, value))
                    NotifyPropertyChanged(nameof(CanSend));
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (SetProperty(ref _description, value))
                    NotifyPropertyChanged(nameof(CanSend));
            }
        }

        private LocalWebViewModel _info;
        public LocalWebViewModel Info
        {
            get => _info;
            private set => _info = value;
        }

        /// <summary>
        /// True only when all three fields are non-null and non-empty; whitespace-only text still
        /// counts as filled.
        /// </summary>
        public bool CanSend => !string.IsNullOrEmpty(Subject) && !string.IsNullOrEmpty(TicketType) && !string.IsNullOrEmpty(Description);

        private Command _sendCommand;
        public Command SendCommand
        {
            get => _sendCommand;
            set => _sendCommand = value;
        }

        public string NavigationKey => GetType().Name;

        public ContactSupportViewModel()
        {
            // The handler ignores its parameter and does not check CanSend itself, so it relies on
            // the view to enable it.
            SendCommand = new Command(async parameter =>
            {
                var deviceInfo = Resolver.Resolve<IDevice>();

                string recipient = Device.RuntimePlatform == "SupportPlatform" ? "support.mobile@company.example" : "support@company.example";
                // The ticket type is bracketed in front of the subject, e.g. "Bug" and "Crash"
                // give "[Bug] Crash".
                string subject = string.Concat("[", TicketType, "] ", Subject);
                // TotalMemory is integer-divided by 1024 twice, e.g. 4294967296 becomes 4096 for
                // the MB line; the last line comes from err().
                string content = string.Concat(Description, string.Format("\n\nApp: {0}\nVersion: {1}\nPlatform: {2}\nOS: {3}\nManufacturer: {4}\nModel: {5}\nFirmware: {6}\n{7}Screen: {8}x{9} @{10}\nLanguage: {11}\nMemTotal: {12}MB\n{13}", AppInfo.Name, AppInfo.VersionString, Device.RuntimePlatform, DeviceInfo.VersionString, deviceInfo.Manufacturer, deviceInfo.Name, deviceInfo.FirmwareVersion, null, deviceInfo.Display.Width, deviceInfo.Display.Height, deviceInfo.Display.Scale, deviceInfo.LanguageCode, deviceInfo.TotalMemory / 1024L / 1024L, err()));
                var attachment = CreateLogAttachment();

                string result = await Resolver.Resolve<IEmailService>().Send(recipient, subject, content, false, new[] { attachment }, null, null);
                string message = null;
                // Known result codes map to translated messages, success maps to null so no dialog
                // appears, and any other string is shown verbatim as the error.
                switch (result)
                {
                    case MelteNex.XF.Utils.Constants.EMAIL_UNSUPPORTED:
                        message = "Missing_Support_Email".Translate();
                        break;
                    case MelteNex.XF.Utils.Constants.EMAIL_MAILTOFAILED:
                        message = "MailToFailed".Translate();
                        break;
                    case MelteNex.XF.Utils.Constants.EMAIL_NOEMAILACCOUNTCONFIGURED:
                        // The translated text is a format string that receives the recipient
                        // address as its first argument.
                        message = string.Format("NoEmailAccountConfigured".Translate(), recipient);
                        break;
                    case MelteNex.XF.Utils.Constants.EMAIL_SUCCESS:
                        message = null;
                        break;
                    default:
                        message = result;
                        break;
                }
                if (message != null)
                    await AlertDialogService.ShowAsync("Failed".Translate(), message, CancelButtonText.Value);
            });

            Info = new LocalWebViewModel("Documents.ContactSupport.html");
        }

        private Attachment CreateLogAttachment()
        {
            // Removes the " (Android)" suffix so the file is named after the bare app name, e.g.
            // "Foo (Android)" gives "Foo.log".
            string filename = AppInfo.Name.Replace(" (Android)", "") + ".log";
            byte[] content = LogViewModel.GetCompressedLogFile();

            return new Attachment
            {
                Filename = filename,
                MimeType = "application/zip",
                Content = content
            };
        }

        private string err()
        {
            // Reports the current network access state and a comma-separated list of connection
            // profiles, whatever the connection state.
            return string.Format("No Network Connection {0}, {1}", Connectivity.NetworkAccess, string.Join(", ", Connectivity.ConnectionProfiles));
        }
    }
}
