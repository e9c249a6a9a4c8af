using System;
using System.Collections.Generic;
using XLabs.Ioc;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

using MelteNex.XF.Interfaces;
using System.Runtime.CompilerServices;
using System.Linq;

namespace MelteNex.XF.ViewModels.Management
{
    /// <summary>
    /// There are some viewmodels that do not use generic types when it comes to data (e.g. if they can display different data types).
    /// This abstract class allows to use them as viewmodels for a view without providing generic parameters.
    /// </summary>
    public abstract class DataGridViewModelBase : ViewModel
    {
        public abstract bool CanShowDetails();
        public abstract int Count { get; }
        public abstract System.Collections.IList Rows { get; }
        public bool IsEditing { get; protected set; }
    }

    /// <summary>
    /// The base view model for data grids. Includes refresh, details and copy commands.
    /// </summary>
    public abstract partial class DataGridViewModelBase<TService, TDTO> : DataGridViewModelBase
        where TService : IQueryDataService        
    {
        /// <summary>
        /// Service to obtain data
        /// </summary>
        protected TService service;

        private List<TDTO> listData;
        /// <summary>
        /// List of data
        /// </summary>
        public List<TDTO> ListData
        {
            get => listData;
            set => SetProperty( ref listData, value);
        }

        /// <summary>
        /// Reads ListData, so ListData must be assigned before Count is queried.
        /// </summary>
        public override int Count => ListData.Count;

        private TDTO selectedItem;
        public virtual TDTO SelectedItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value);
        }

        /// <summary>
        /// Command to refresh view
        /// </summary>
        private Command refreshCommand;
        protected string progressStatus;
        /// <summary>
        /// Drives the shared progress overlay. true shows it with progressStatus and wires its
        /// cancel to CancelRefresh. false hides it, resets the status text and unhooks the cancel.
        /// </summary>
        public override bool IsBusy
        {
            get => isBusy;
            set
            {
                SetProperty(ref isBusy, value);
                if (value)
                {
                    // progressStatus must be set before IsBusy becomes true, or the overlay shows
                    // the default text.
                    LoadingIndicator.Get().Text = progressStatus;
                    LoadingIndicator.Get().PercentComplete = -1;
                    LoadingIndicator.Get().SetCancel(CancelRefresh, StringResources.Lookup(72180));
                    LoadingIndicator.Get().IsVisible = true;
                }
                else
                {
                    progressStatus = DefaultStatusText.Get();
                    LoadingIndicator.Get().IsVisible = false;
                    // Unhooks CancelRefresh so the overlay cannot invoke it after the work has
                    // ended.
                    LoadingIndicator.Get().SetCancel(null, StringResources.Lookup(72180));
                }
                // Lets the refresh command re-evaluate its enabled state. RefreshCommand must be
                // assigned before IsBusy is first set.
                RefreshCommand.ChangeCanExecute();
            }
        }
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => refreshCommand = value;
        }
        /// <summary>
        /// Command to show details
        /// </summary>
        private Command showDetailsCommand;

        public Command ShowDetailsCommand
        {
            get => showDetailsCommand;
            set => showDetailsCommand = value;
        }

        /// <summary>
        /// Command to copy data
        /// </summary>
        private Command copyCommand;
        public Command CopyCommand
        {
            get => copyCommand;
            set => copyCommand = value;
        }

        /// <summary>
        /// By default any non-null item qualifies. Overrides can narrow this.
        /// </summary>
        protected virtual bool CanShowDetails(TDTO evt)
        {
            return evt != null;
        }

        public override bool CanShowDetails()
        {
            return CanShowDetails(SelectedItem);
        }

        /// <summary>
        /// Opens details only when the item is itself a ViewModel and passes CanShowDetails. Being
        /// async void, the caller cannot await it or observe its exceptions.
        /// </summary>
        protected async void ShowDetails(TDTO evt)
        {
            if(evt is ViewModel tvm)
                if (CanShowDetails(evt))
                    await ModalNavigation.PushModalAsync(tvm, true);
        }
        abstract protected void Copy(TDTO data);

        protected virtual bool CanCopy(TDTO evt)
        {
            return evt != null;
        }
    }
}
