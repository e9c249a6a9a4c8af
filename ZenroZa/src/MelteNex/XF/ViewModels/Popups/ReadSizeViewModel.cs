/*
 * Collects a width and a height as digit-only text in a popup and hands them back as an integer
 * pair through a task. The constructor fills both fields from the given defaults and wires the OK
 * and Cancel commands. Callers await GetValue, which completes when OK parses both fields or when
 * Cancel reports (-1, -1). Each setter strips non-digit characters from whatever is typed.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Popups
{
    public class ReadSizeViewModel : PopupBaseViewModel
    {   private TaskCompletionSource<(int width, int height)> resultSource =
        new TaskCompletionSource<(int width, int height)>();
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
        private string width;
        public virtual string Width

        {
            get => width;
            set
            {
                // The raw value is stored first; only if it changed is the digit-only form written
                // back, so typing "12a3" leaves "123".
                if (SetProperty(ref width, value))
                {
                    string sanitized = SanitizeString(value);
                    if (sanitized != value)
                        SetProperty(ref width, sanitized);
                }
            }
        }
        private string height;
        public virtual string Height

        {
            get => height;
            set
            {
                if (SetProperty(ref height, value))
                {
                    var sanitized = SanitizeString(value);
                    if (sanitized != value)
                        SetProperty(ref height, sanitized);
                }
            }
        }

        public ReadSizeViewModel(string title, string message, int defaultWidth, int defaultHeight)
        {
            Title = title;
            Message = message;
            Width = defaultWidth.ToString();
            Height = defaultHeight.ToString();
            OKCommand = new Command(() => OK());
            CancelCommand = new Command(() => Cancel());
        }
        public Task<(int width, int height)> GetValue()
        {
            return resultSource.Task;
        }

        private string SanitizeString(string s)
        {
            int i = 0;
            // The index advances only past digits, so after a removal the next character is
            // checked at the same position: "1-2" becomes "12" after the dash at index 1 is
            // dropped.
            while (i < s.Length)
            {
                char c = s[i];
                if (c >= '0' && c <= '9')
                    i++;
                else
                    s = s.Substring(0, i) + s.Substring(i + 1);
            }

            return s;
        }
        void OK()
        {
            // If either field is empty or too long for an int (for example "99999999999"), OK
            // returns without completing the task and the popup stays open.
            if (!int.TryParse(Width, out int w) || !int.TryParse(Height, out int h))
                return;
            resultSource.SetResult((w, h));
        }

        void Cancel()
        {
            // The pair (-1, -1) is how callers tell a cancel from a real size.
            resultSource.SetResult((-1, -1));
        }
    }
}
