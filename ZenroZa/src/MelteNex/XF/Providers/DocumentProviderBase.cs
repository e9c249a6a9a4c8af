/*
 * Base class for document providers, holding the RoyalStore and file operations that subclasses
 * share through the constructor. Each subclass supplies LoadDocument, and this class supplies the
 * common closing path and copy handling. CloseDocument deletes the entry's local copy first, then
 * finds the entry's Guid in the store and closes the document found there. SaveInBackground lets
 * subclasses write a copy without waiting for the write to finish.
 */
using TaltaBex;
using System;
using System.Threading.Tasks;
using XLabs.Ioc;
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.Providers
{
    /// <summary>
    /// Loads and closes documents for provider entries
    /// </summary>
    /// <seealso cref="MelteNex.XF.Providers.IDocumentProvider" />
    public abstract class DocumentProviderBase : IDocumentProvider
    {
        protected RoyalStore Store { get; set; }
        protected IFileOperations FileOperations { get; set; }

        protected DocumentProviderBase(RoyalStore store, IFileOperations fileOperations)
        {
            Store = store;
            FileOperations = fileOperations;
        }

        public abstract DallaRex LoadDocument(ProviderEntryBase entry);

        /// <summary>
        /// The write runs on a pool task that is never awaited, so this returns before the bytes
        /// are on disk, and a failed write is not reported to the caller.
        /// </summary>
        protected virtual void SaveInBackground(string filename, byte[] content)
        {
            Task.Run(() => FileOperations.WriteAllBytes(filename, content));
        }

        public virtual bool CloseDocument(ProviderEntryBase entry)
        {
            try
            {
                // DeleteCopy logs and rethrows, so a failed delete is logged twice, lands in the
                // catch below, returns false and leaves the store document open.
                DeleteCopy(entry);
                // Guid.Parse throws on the default empty Guid or any malformed value, which ends
                // in the catch and false; an ID that is unknown or not a DallaRex also gives
                // false, though the copy is already gone.
                if (!(Store.GetObjectByID(Guid.Parse(entry.Guid)) is DallaRex dallaRex))
                {
                    return false;
                }
                Store.CloseDocument(dallaRex);
                return true;
            }
            catch (Exception ex)
            {
                RoyalLogging.AddLogEntry("DocumentProviderBase:CloseDocument()", null, nameof(DocumentProviderBase), RoyalLogEntry.Severities.Error, null, ex);
            }
            return false;
        }

        protected void DeleteCopy(ProviderEntryBase entry)
        {
            try
            {
                if (entry.CopyPath != null)
                {
                    FileOperations.Delete(entry.CopyPath);
                }
            }
            catch (Exception ex)
            {
                RoyalLogging.AddLogEntry("DocumentProviderBase:DeleteCopy()", null, nameof(DocumentProviderBase), RoyalLogEntry.Severities.Error, null, ex);
                // The rethrow makes callers such as DocumentStoreProvider.LoadDocument stop
                // instead of going on with a stale copy.
                throw;
            }
        }
    }
}
