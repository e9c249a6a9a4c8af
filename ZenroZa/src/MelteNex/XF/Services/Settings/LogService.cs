/*
 * Exposes the application's saved log entries as a query service. It reports them synchronously
 * through QueryResponded, and it can also clear the direct-file log store.
 */
using System;
using System.Linq;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services.Management;

namespace MelteNex.XF.Services.Settings
{
    public class LogService : IQueryDataService
    {

        #region Events

        /// <summary>Occurs when a query result is returned.</summary>
        public EventHandler<TableResultEventArgsBase> QueryResponded;

        #endregion

        #region Commands

        public void IssueQueryCommand()
        {
            // ToList gives subscribers a snapshot that later log writes do not change.
            var args = new TableResultEventArgs<RoyalLogEntry>
            {
                Table = RoyalApplication.LogStore.SavedEntries.ToList()
            };
            QueryResponded?.Invoke(this, args);
        }
        /// <summary>
        /// Nothing to cancel, because the query completes synchronously inside IssueQueryCommand.
        /// </summary>
        public void CancelRequest()
        {
        }
        public void ClearLog()
        {
            RoyalApplication.LogStore.LogStores.GetLogStore<RoyalLogStoreDirectFile>().Clear();
        }
        #endregion

    }
}
