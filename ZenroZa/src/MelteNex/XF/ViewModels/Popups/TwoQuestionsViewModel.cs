/*
 * Shows a text with two questions and collects a yes/no answer for each. GetValues completes with
 * true on OK and false on Cancel; the answers themselves are read afterwards from Answer1 and
 * Answer2. Text, Question1 and Question2 are plain fields assigned without change notification,
 * while the answers go through SetProperty so bound controls see toggles.
 */
using System.Threading.Tasks;

namespace MelteNex.XF.ViewModels.Popups
{
    public class TwoQuestionsViewModel : PopupBaseViewModel
    {
        /// <summary>
        /// Text property
        /// </summary>
        private string text;
        public virtual string Text
        {
            get => text;
            set => text = value;
        }

        /// <summary>
        /// Question 1 text property
        /// </summary>
        private string question1;
        public virtual string Question1
        {
            get => question1;
            set => question1 = value;
        }

        /// <summary>
        /// Question 2 text property
        /// </summary>
        private string question2;
        public virtual string Question2
        {
            get => question2;
            set => question2 = value;
        }

        /// <summary>
        /// Answer property
        /// </summary>
        private bool answer1;
        /// <summary>
        /// Starts as false and stays false unless the user toggles it.
        /// </summary>
        public virtual bool Answer1
        {
            get => answer1;
            set => SetProperty(ref answer1, value);
        }

        /// <summary>
        /// Answer property
        /// </summary>
        private bool answer2;
        public virtual bool Answer2
        {
            get => answer2;
            set => SetProperty(ref answer2, value);
        }


        #region Constructors

        /// <summary>
        /// There is one completion source per instance, so each view model reports a single OK or
        /// Cancel to whoever awaits GetValues.
        /// </summary>
        private TaskCompletionSource<bool> resultSource = new TaskCompletionSource<bool>();

        public TwoQuestionsViewModel()
        {
            OKCommand = new Xamarin.Forms.Command(() => OK());
            CancelCommand = new Xamarin.Forms.Command(() => Cancel());
        }
        #endregion

        public Task<bool> GetValues()
        {
            return resultSource.Task;
        }

        void OK()
        {
            // True only confirms the dialog: OK with both answers unchecked still yields true,
            // with Answer1 and Answer2 both false.
            resultSource.SetResult(true);
        }

        void Cancel()
        {
            resultSource.SetResult(false);
        }
    }
}
