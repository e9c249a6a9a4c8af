/*
 * Base for popup view models that holds the OK and Cancel commands, which only subclasses can
 * assign through the protected setters. It also holds a title, whose setter stores the value
 * without calling SetProperty.
 */
namespace MelteNex.XF.ViewModels.Popups
{
    public class PopupBaseViewModel : ViewModel
    {
        private Xamarin.Forms.Command _okcommand;
        public Xamarin.Forms.Command OKCommand
        {
            get { return _okcommand; }
            protected set { _okcommand = value; }
        }

        private Xamarin.Forms.Command _cancelcommands;
        public Xamarin.Forms.Command CancelCommand
        {
            get { return _cancelcommands; }
            protected set { _cancelcommands = value; }
        }

        string title;
        public virtual string Title
        {
            get { return title; }
            set { title = value; }
        }
    }
}
