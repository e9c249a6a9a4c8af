/*
 * Holds a page's title, text and editable flag as bindable properties, each raising change
 * notification through SetProperty.
 */
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.ViewModels
{
    public class TextPageViewModel : ViewModel
    {

        string title;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        string text;
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        /// <summary>
        /// Only stored and notified here; the view decides what it means.
        /// </summary>
        bool isEditable;
        public bool IsEditable
        {
            get { return isEditable; }
            set { SetProperty(ref isEditable, value); }
        }

    }
}
