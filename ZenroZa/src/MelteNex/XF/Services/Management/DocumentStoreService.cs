/*
 * Turns the callback-based DocStoreHelper into awaitable tasks for listing, loading and saving
 * store documents. Each public call stores a fresh TaskCompletionSource, starts the helper
 * request, and returns that task. The helper's response events complete it later. Only one list
 * query and one load-or-save can be pending, because a new call cancels the task it replaces.
 * Requests for an MFA code are passed on to subscribers unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CytaTro.Server.DraroTec;
using TaltaBex;

namespace MelteNex.XF.Services.Management
{
    public class DocumentStoreService
    {
        #region Private Fields

        private readonly RoyalManagementEndpoint _endpoint;
        /// <summary>
        /// Created once per service. Its three events are subscribed in the constructor, and every
        /// request goes through it.
        /// </summary>
        private DocStoreHelper _requestManager;

        /// <summary>
        /// Holds the single pending list query. OnQueryResponded completes whichever source is
        /// stored here when the response arrives.
        /// </summary>
        private TaskCompletionSource<List<DocStoreEntry>> _queryTask;
        /// <summary>
        /// Shared by LoadDocument and SaveDocument, so starting either one cancels a pending task
        /// of the other.
        /// </summary>
        private TaskCompletionSource<DocStoreEntry> _loadDocumentTask;
        #endregion

        public DocumentStoreService(RoyalManagementEndpoint endpoint)
        {
            _endpoint = endpoint;
            _requestManager = new DocStoreHelper(endpoint.Store);
            _requestManager.DocumentListReceived += OnQueryResponded;
            _requestManager.DocumentContentReceived += OnLoadDocumentRequestResponded;
            _requestManager.DocumentMfaCodeRequired += OnMfaCodeRequired;
        }

        #region Events
        public event EventHandler<DocStoreEventArgs> MfaCodeRequired;

        #endregion
        #region Public Methods

        public Task<List<DocStoreEntry>> GetDocumentList()
        {
            // Cancels the caller still awaiting the previous query. TrySetCanceled does not throw
            // if that task already finished.
            if(_queryTask != null)
                _queryTask.TrySetCanceled();

            _queryTask = new TaskCompletionSource<List<DocStoreEntry>>();
            _requestManager.GetDocumentList(_endpoint);

            return _queryTask.Task;
        }

        private void OnQueryResponded(object sender, DocStoreEventArgs e)
        {
            if (e.Exception != null)
            {
                // The Try variants leave an already cancelled or completed task as it is instead
                // of throwing.
                _queryTask.TrySetException(e.Exception);
            }
            else
            {
                _queryTask.TrySetResult(e.DocStoreEntries);
            }
        }

        public Task<DocStoreEntry> LoadDocument(string documentId, string documentName)
        {
            _loadDocumentTask?.TrySetCanceled();

            _loadDocumentTask = new TaskCompletionSource<DocStoreEntry>();
            // The helper returns the document asynchronously through DocumentContentReceived,
            // which runs OnLoadDocumentRequestResponded.
            _requestManager.OpenDocument(_endpoint, documentId, documentName, "");

            return _loadDocumentTask.Task;
        }
        public Task<DocStoreEntry> SaveDocument(string documentId, string documentName, DallaRex document)
        {
            _loadDocumentTask?.TrySetCanceled();
            _loadDocumentTask = new TaskCompletionSource<DocStoreEntry>();
            // The outcome arrives through the same content handler, which resolves the shared
            // _loadDocumentTask.
            _requestManager.SaveDocument(_endpoint, documentId, documentName, document);
            return _loadDocumentTask.Task;
        }
        private void OnLoadDocumentRequestResponded(object sender, DocStoreEventArgs e)
        {
            if (e.Exception != null)
            {
                _loadDocumentTask.TrySetException(e.Exception);
            }
            else
            {
                // Only the first entry is returned. If the response has no entries, the task
                // completes with null.
                _loadDocumentTask.TrySetResult(e.DocStoreEntries.FirstOrDefault());
            }
        }
        private void OnMfaCodeRequired(object sender, DocStoreEventArgs e)
        {
            // Passes on the helper's original sender and event arguments, so subscribers see the
            // helper as the source.
            MfaCodeRequired?.Invoke(sender, e);
        }
        #endregion
    }
}
