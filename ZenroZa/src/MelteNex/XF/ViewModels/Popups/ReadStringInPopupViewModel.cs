/*
 * Asks for a single line of text in a popup and returns it through a task that OK completes with
 * the current InputString and Cancel completes with null. The constructor sets the title, message
 * and default answer and wires both commands. AnswerIsSecure only exposes the flag passed in,
 * fixed for the instance's lifetime.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Popups
{
    public class ReadStringInPopupViewModel : PopupBaseViewModel
    {
        private TaskCompletionSource<string> resultSource =
            new TaskCompletionSource<string>();
        /// <summary>
        /// Message
        /// </summary>
        private string message;
        public virtual string Message
        {
            get => message;
            private set => message = value;
        }

        /// <summary>
        /// Answer property
        /// </summary>
        private string inputString;
        public virtual string InputString
        {
            get => inputString;
            set => SetProperty(ref inputString, value);
        }
        private readonly bool answerIsSecure;
        public bool AnswerIsSecure
        {
            get => answerIsSecure;
        }
        public ReadStringInPopupViewModel(string title, string message, string defaultValue, bool answerIsSecure)
        {
            Title = title;
            Message = message;
            InputString = defaultValue;
            OKCommand = new Command(() => OK());
            CancelCommand = new Command(() => Cancel());
            this.answerIsSecure = answerIsSecure;
        }
        public Task<string> GetValue()
        {
            return resultSource.Task;
        }

        void OK()
        {
            // If InputString is null at this point, the result cannot be told apart from Cancel's.
            resultSource.SetResult(InputString);
        }

        void Cancel()
        {
            resultSource.SetResult(null);
        }
    }
}
