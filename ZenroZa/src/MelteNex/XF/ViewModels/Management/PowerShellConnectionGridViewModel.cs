/*
 * Runs a PowerShell query for one connection model and shows the returned table as a generic grid.
 * The constructor builds the service, attaches the response handler and calls Refresh. The handler
 * reacts only to PowerShell table results: it passes the first returned model to SetData, or
 * reports an error when there is none. Any other args type only clears IsBusy. SetData publishes
 * the table with change notification and fills ListData from its rows. Copy turns one row into
 * clipboard text.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using MelteNex.XF.Helpers;
using TaltaBex;
using MelteNex.XF.Services.Management;
using Newtonsoft.Json;
using MelteNex.XF.Resources;
using MelteNex.XF.Models;
using MelteNex.XF.Services;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
    public class PowerShellConnectionGridViewModel : DataGridViewModelBase<PowerShellService, CytaTro.Utils.RUDataRow>
    {
        private CytaTro.Utils.RUDataTable table;
        protected TaltaBex.RoyalPowerShellConnection Model;

        public CytaTro.Utils.RUDataTable Table
        {
            get => table;
            set => SetProperty(ref table, value);
        }


        public PowerShellConnectionGridViewModel(RoyalPowerShellConnection model)
        {
            Model = model;
            service = new PowerShellService(Model);
            service.QueryResponded += Svc_QueryResponded;
            Refresh();
        }

        private void Svc_QueryResponded(object sender, TableResultEventArgsBase e)
        {
            switch (e)
            {
                case TableResultEventArgs<PowerShellModel> tableArgs:
                    // Only the first returned model is shown; any further models are ignored. A
                    // null or empty result is treated as an error.
                    if (tableArgs.Table != null && tableArgs.Table.Any())
                    {
                        SetData(tableArgs.Table.First());
                    }
                    else
                    {
                        string msg = e.ErrorCaption;
                        if (!string.IsNullOrWhiteSpace(e.ErrorDetails))
                        {
                            msg += ": " + e.ErrorDetails;
                        }

                        DependencyService.Get<IAppCenterService>().TrackError(e.Exception, msg, RUConfig.GuidStrAnonymized());
                    }

                    break;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Virtual, so a derived grid can present the model in another way. model.Table must not be
        /// null, because its Rows are read directly.
        /// </summary>
        protected virtual void SetData(PowerShellModel model)
        {
            Table = model.Table;
            ListData = model.Table.Rows.ToList();
        }

        /// <summary>
        /// Returns false for every row, so details are never offered in this grid.
        /// </summary>
        protected override bool CanShowDetails(CytaTro.Utils.RUDataRow evt)
        {
            return false;
        }

        /// <summary>
        /// Columns are paired with values by position, using the counter i. A caption of "_" is
        /// replaced by the localized Details text, and each caption is padded to 30 characters. For
        /// example, column "Name" with value "svc" becomes "Name" plus 26 spaces plus "svc".
        /// </summary>
        protected override void Copy(CytaTro.Utils.RUDataRow data)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            foreach (var col in data.Table.Columns)
            {
                string caption = col.Caption;
                if (caption == "_")
                {
                    caption = Strings.Details;
                }

                sb.AppendFormat("{0,-30}{1}\n", caption, data.Values[i++]);
            }

            Xamarin.Essentials.Clipboard.SetTextAsync(sb.ToString());
        }
    }
}
