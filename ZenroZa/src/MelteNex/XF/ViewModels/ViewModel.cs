/*
 * Base for view models, adding an overridable IsBusy flag that notifies observers through
 * SetProperty.
 */
using MelteNex.XF.Enums;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.ViewModels
{
    public abstract class ViewModel : ObservableObject
    {

        protected bool isBusy;
        public virtual bool IsBusy
        {
            get
            { return isBusy; }
            set
            { SetProperty(ref isBusy, value); }
        }
    }
}
