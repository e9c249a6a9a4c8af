/*
 * Runs commands for one management module through a ManagementConnectionHelper and turns each
 * answer into table results for the UI. Execute cancels the prior query token, creates a new one
 * and hands the command to the helper on a background task. The helper's ResponseRetrieved event
 * then feeds ParseServerResponse, which builds a result, fills error fields, or issues the query
 * again when no table came back. Results go to QueryResponded on the main thread, after which an
 * optional auto-refresh delay calls IssueQueryCommand again. The non-generic class yields an
 * RUDataTable, and the generic subclass lets a derived type turn the response into a typed list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CytaTro.Server.DraroTec;
using CytaTro.UpdateHandling;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Interfaces;
using RoyalUtils;
using Xamarin.Forms;

#pragma warning disable SA1649 // File name must match first type name

namespace MelteNex.XF.Services.Management
{
    public abstract class DraroTecServiceBase : IQueryDataService, IDisposable
    {
        private readonly RoyalConnection connection;
        private readonly string moduleId;

        private ManagementConnectionHelper managementHelper;
        /// <summary>
        /// Token source of the latest Execute call: replaced on every Execute, cancelled by
        /// CancelRequest and set to null on Dispose, so response handling checks it before parsing.
        /// </summary>
        private CancellationTokenSource queryCancellation;
        private string moduleName;
        /// <summary>
        /// Pending auto-refresh delay; null when no refresh is waiting, and cleared by the refresh
        /// task itself once the delay ends.
        /// </summary>
        private CancellationTokenSource autoRefreshCancellation;

        public DraroTecServiceBase(RoyalConnection model, string moduleId)
        {
            this.connection = model;
            this.moduleId = moduleId;

            // Keeps the text after the last dot, e.g. "A.B.Users" gives "Users"; with no dot
            // LastIndexOf returns -1, so the whole id is kept.
            this.moduleName = moduleId.Substring(moduleId.LastIndexOf('.') + 1);

            var authCredentials = model.GetEffectiveCredential(false, string.Empty);
            this.managementHelper = new ManagementConnectionHelper(this.ModuleId, model, authCredentials, null, ConfigurationService.ClientMachineName);
            // Every server answer reaches this class through this handler; results are never
            // returned from Execute itself.
            this.managementHelper.ResponseRetrieved += this.OnResponseRetrieved;
        }

        /// <summary>
        /// Public delegate field rather than an event, so Dispose can clear it; it is read only
        /// when the main-thread callback runs.
        /// </summary>
        public EventHandler<TableResultEventArgsBase> QueryResponded;

        protected RoyalConnection Connection => this.connection;

        protected string ModuleId => this.moduleId;

        protected string DestinationUsername => this.managementHelper?.DestinationCredentials?.Username;

        protected string DestinationPassword => this.managementHelper?.DestinationCredentials?.Password;

        private void OnResponseRetrieved(object sender, DraroTecEventArgs e)
        {
            // Drops responses that arrive before any Execute, after Dispose has nulled the source,
            // or after the current query was cancelled.
            var cancellationTokenSource = this.queryCancellation;
            if (cancellationTokenSource == null)
            {
                return;
            }

            if (this.queryCancellation.IsCancellationRequested == false)
            {
                this.ParseServerResponse(e, this.queryCancellation.Token);
            }
        }

        public void Execute(
            string command,
            SerializableDictionary<string, string> arguments = null,
            long maxRecords = 0,
            long recordOffset = 0,
            bool executeLocally = false,
            bool trackRunningServerCall = false,
            string forceDestinationHost = "",
            int failoverHostIndex = 0)
        {
            // Cancelling the previous source keeps a response still being parsed under it from
            // raising QueryResponded, so only the newest call reports.
            this.queryCancellation?.Cancel();
            this.queryCancellation = new CancellationTokenSource();

            // Returns at once; the result arrives later through OnResponseRetrieved.
            Task.Run(() =>
            {
                AppCenterService.GetService().TrackEvent(ExecutionStatistics.EventTypeModuleActions, ExecutionStatistics.SectionNameDraroTec, this.moduleName, ExecutionStatistics.EventTypeModuleAction, this.moduleName + ExecutionStatistics.Separator + command);

                this.managementHelper.Execute(command, arguments, maxRecords, recordOffset, executeLocally, trackRunningServerCall, forceDestinationHost, failoverHostIndex);
            });
        }

        protected virtual void ParseServerResponse(
            DraroTecEventArgs e,
            CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var evArgs = new TableResultEventArgs();

            if (e.ResponseState == ResponseStates.State_Success)
            {
                RoyalLogFileService.Log(key: "V20240705.07", value: "No table data was returned for module '" + e.ModuleName + "'. Response state: '" + e.ResponseState + "'.", topic: RoyalLogEntry.TopicHttp, severity: RoyalLogEntry.Severities.Verbose, model: this.managementHelper.Connection, sourceFilePath: "Shared/Services/Management/DraroTecServiceBase.cs");

                try
                {
                    evArgs.Table = e.GetRUDataTable();
                    // A query cancelled while the table was being read raises nothing and starts
                    // no auto-refresh.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // A successful answer without a table is not reported; the query is issued
                    // again instead, so listeners see nothing until a table arrives.
                    if (evArgs.Table == null)
                    {
                        this.IssueQueryCommand();
                        return;
                    }
                }
                catch (Exception exc)
                {
                    // Read failures still reach listeners: the exception is copied into the error
                    // fields and raised below like a server error.
                    RoyalLogFileService.Log(key: "V20240705.08", value: "Table result could not be retrieved.", topic: RoyalLogEntry.TopicHttp, severity: RoyalLogEntry.Severities.Error, model: this.Connection, exception: exc, sourceFilePath: "Shared/Services/Management/DraroTecServiceBase.cs");

                    evArgs.Exception = exc;
                    evArgs.ErrorDetails = exc.Message;
                    evArgs.ErrorResolveHelp = string.Empty;
                    evArgs.ErrorCaption = "Table result could not be retrieved.";
                }
            }
            else
            {
                // Any state other than success goes through HandleError, which leaves Table null.
                this.HandleError(e, evArgs);
            }

            this.RaiseQueryResponded(evArgs, cancellationToken);
        }

        /// <summary>
        /// Fills caption, details and help from DraroTecErrorHandler for any state other than
        /// content.
        /// </summary>
        protected void HandleError(
            DraroTecEventArgs e,
            TableResultEventArgsBase evArgs)
        {
            RoyalLogFileService.Log(key: "V20240705.09", value: "Error thrown for module '" + e.ModuleName + "'. Response state: '" + DraroTecEventArgs.GetResponseStateMessage(e.ResponseState) + "'. Result code: '" + DraroTecEventArgs.GetHostResponseMessage(e.ResultCode) + "'.", topic: RoyalLogEntry.TopicHttp, severity: RoyalLogEntry.Severities.Error, model: this.managementHelper.Connection, sourceFilePath: "Shared/Services/Management/DraroTecServiceBase.cs");

            ManagementConnectionHelper.CreateResponseMessage(e, out var errorCaption, out var errorDetails, out var errorResolveHelp);

            evArgs.ErrorCaption = errorCaption;
            evArgs.ErrorDetails = errorDetails;
            evArgs.ErrorResolveHelp = errorResolveHelp;
            // A failed state always yields a non-null Exception, taken from the response when it
            // carries one.
            evArgs.Exception = e.DraroTecResponse?.GetException() ?? new DraroTecException(errorDetails);
        }

        /// <summary>
        /// Implemented by subclasses to start a fresh query; called from the empty-table path and,
        /// on a thread pool task, when the auto-refresh delay ends.
        /// </summary>
        public abstract void IssueQueryCommand();

        protected RUDataTable GetTable(DraroTecEventArgs e)
        {
            return e.GetRUDataTable();
        }

        protected string GetRequest(DraroTecEventArgs e)
        {
            return e.CommandName;
        }

        protected DraroTecResponse GetResponse(DraroTecEventArgs e)
        {
            return e.DraroTecResponse;
        }

        protected int GetAuthCookie(DraroTecResponse response)
        {
            // Reads only the first response's data; e.g. a metadata value of "42" gives 42, while
            // no responses, null data or non-integer text give 0.
            var dset = response.Responses.Count > 0 ? response.Responses[0].Data : null;
            return dset != null && int.TryParse(SharedUtils.GetMetaDataTableValue(dset, Tables.DocumentStore.AuthCookie), out var cookie) ? cookie : 0;
        }

        protected void RaiseQueryResponded(TableResultEventArgsBase evArgs, CancellationToken cancellationToken)
        {
            // Execute model event in GUI thread
            if (cancellationToken.IsCancellationRequested == false)
            {
                // BeginInvokeOnMainThread queues the handler and returns, so QueryResponded is
                // read when the callback runs; after Dispose clears it, queued callbacks do
                // nothing.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.QueryResponded?.Invoke(this, evArgs);
                });

                // Starts the delay from the raising thread, not after listeners finish, so the
                // interval counts from when the result was queued.
                this.StartAutoRefresh();
            }
        }

        /// <summary>
        /// Cancels without replacing the source, so later responses are ignored until the next
        /// Execute creates a new one.
        /// </summary>
        public void CancelRequest()
        {
            var cancellationToken = this.queryCancellation;
            if (cancellationToken == null)
            {
                return;
            }

            cancellationToken.Cancel();
        }

        private void StartAutoRefresh()
        {
            var connection = this.managementHelper?.Connection as RoyalManagementConnection;
            // Auto-refresh needs the helper's connection to be a RoyalManagementConnection with
            // AutoRefresh on and a positive interval; otherwise each result is final.
            if (connection == null || connection.AutoRefresh == false || connection.AutoRefreshIntervalInSeconds <= 0)
            {
                return;
            }

            // Only one refresh waits at a time: a new result cancels the older delay, and any
            // exception from Cancel is ignored.
            if (this.autoRefreshCancellation != null)
            {
                try
                {
                    this.autoRefreshCancellation.Cancel();
                }
                catch
                {
                }
            }

            this.autoRefreshCancellation = new CancellationTokenSource();

            Task.Run(
                async () =>
                {
                    // Interval is in seconds, e.g. 30 gives a 30000 ms delay; when cancelled,
                    // Delay throws and the lambda ends before IssueQueryCommand.
                    await Task.Delay(connection.AutoRefreshIntervalInSeconds * 1000, this.autoRefreshCancellation.Token);

                    // The result of the re-issued query starts the next delay, so refreshing
                    // repeats as long as results keep being raised.
                    this.autoRefreshCancellation = null;
                    this.IssueQueryCommand();
                },
                this.autoRefreshCancellation.Token);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Cancelling both sources first stops a pending refresh and keeps in-flight parsing
            // from raising before the helper is disposed.
            this.autoRefreshCancellation?.Cancel();
            this.autoRefreshCancellation = null;

            this.queryCancellation?.Cancel();
            this.queryCancellation = null;

            if (this.managementHelper != null)
            {
                this.managementHelper.Dispose();
            }

            this.managementHelper = null;

            this.QueryResponded = null;
        }
    }

    /// <summary>
    /// Same response flow as the base class, but a derived type turns the response into a list of T
    /// through ParseTableResult.
    /// </summary>
    public abstract class DraroTecServiceBase<T> : DraroTecServiceBase
    {
        public DraroTecServiceBase(RoyalConnection model, string moduleId)
            : base(model, moduleId)
        {
        }

        protected override void ParseServerResponse(
            DraroTecEventArgs e,
            CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var evArgs = new TableResultEventArgs<T>();

            if (e.ResponseState == ResponseStates.State_Success)
            {
                RoyalLogFileService.Log(key: "V20240705.10", value: "No table data was returned for module '" + e.ModuleName + "'. Response state: '" + e.ResponseState + "'.", topic: RoyalLogEntry.TopicHttp, severity: RoyalLogEntry.Severities.Verbose, model: this.Connection, sourceFilePath: "Shared/Services/Management/DraroTecServiceBase.cs");

                try
                {
                    // A parser exception is caught below and reported as an error result with the
                    // caption for parse failures.
                    evArgs.Table = this.ParseTableResult(e, cancellationToken);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // A null list is treated like a missing table and triggers a new query; an
                    // empty list is raised normally.
                    if (evArgs.Table == null)
                    {
                        this.IssueQueryCommand();
                        return;
                    }
                }
                catch (Exception exc)
                {
                    RoyalLogFileService.Log(key: "V20240705.11", value: "Table result could not be parsed.", topic: RoyalLogEntry.TopicHttp, severity: RoyalLogEntry.Severities.Error, model: this.Connection, exception: exc, sourceFilePath: "Shared/Services/Management/DraroTecServiceBase.cs");

                    evArgs.Exception = exc;
                    evArgs.ErrorDetails = exc.Message;
                    evArgs.ErrorCaption = "Table result could not be parsed.";
                    evArgs.ErrorResolveHelp = string.Empty;
                }
            }
            else
            {
                this.HandleError(e, evArgs);
            }

            this.RaiseQueryResponded(evArgs, cancellationToken);
        }

        /// <summary>
        /// Receives the query token so a long parse can stop early; returning null makes the caller
        /// re-query, and throwing is reported as a parse error.
        /// </summary>
        protected abstract IList<T> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken);
    }
}
