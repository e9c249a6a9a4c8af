using System.Collections;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    public abstract partial class DataGridViewModelBase<TService, TDTO>
    {
        protected DataGridViewModelBase()
        {
            RefreshCommand = new Command(Refresh, () => !IsBusy);
            ShowDetailsCommand = new Command<TDTO>(ShowDetails, CanShowDetails);
            CopyCommand = new Command<TDTO>(Copy, CanCopy);
        }

        public override IList Rows => ListData;

        public void Refresh()
        {
            IsBusy = true;
            service.IssueQueryCommand();
        }

        protected void CancelRefresh()
        {
            service.CancelRequest();
            IsBusy = false;
        }
    }
}
