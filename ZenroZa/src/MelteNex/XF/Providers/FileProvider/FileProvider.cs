/*
 * Loads documents from file paths and keeps a local copy to fall back on when the original cannot
 * be read. LoadDocument hands DocStoreService the path and a delegate that reads the file. A read
 * that succeeds refreshes the copy in the background, and a read that throws falls back to
 * CopyPath. On success the entry takes the loaded document's name and ID.
 */
using System;
using System.IO;
using XLabs.Ioc;
using Microsoft.AppCenter.Analytics;
using CytaTro.Server;
using TaltaBex;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services.Document;

namespace MelteNex.XF.Providers.FileProvider
{
    public class FileProvider : DocumentProviderBase
    {
        public FileProvider(RoyalStore store, IFileOperations fileOperations)
            : base(store, fileOperations)
        {
        }

        public override DallaRex LoadDocument(ProviderEntryBase entry)
        {
            string filename;
            Analytics.TrackEvent("FileProvider.LoadDocument");
            // The cast runs outside the try, so an entry of another type throws
            // InvalidCastException to the caller.
            filename = ((FileProviderEntry)entry).Path;
            var dallaRex = null as DallaRex;

            try
            {
                dallaRex = DocStoreService.LoadDocument(Store, filename, () => GetDocumentFromFile((FileProviderEntry)entry));
            }
            catch (Exception ex)
            {
                // A thrown failure returns null but leaves the copy in place, while a plain null
                // result below deletes it.
                RoyalLogging.AddLogEntry($"FileProvider.LoadDocument() <{entry.Name}>", $"filename={filename}", nameof(FileProvider), RoyalLogEntry.Severities.Information, null, ex);
                return null;
            }
            if (dallaRex == null)
            {
                DeleteCopy(entry);
                return null;
            }
            ((FileProviderEntry)entry).Name = dallaRex.Name;
            ((FileProviderEntry)entry).Guid = dallaRex.ID.ToString();
            return dallaRex;
        }

        /// <summary>
        /// If ReadAllBytes returns null without throwing, null comes back and the copy is never
        /// tried.
        /// </summary>
        private byte[] GetDocumentFromFile(FileProviderEntry fileProviderEntry)
        {
            byte[] content = null;
            var documentName = string.IsNullOrEmpty(fileProviderEntry.Name) ? Path.GetFileName(fileProviderEntry.Path) : fileProviderEntry.Name;

            try
            {
                content = FileOperations.ReadAllBytes(fileProviderEntry.Path);
                if (content != null)
                {
                    RoyalLogging.AddLogEntry($"loaded document <{documentName}>", null, nameof(FileProvider), RoyalLogEntry.Severities.Information, null, null);
                    // Each successful read rewrites the copy, even when CopyPath was already set.
                    CreateCopy(content, fileProviderEntry);
                }
            }
            catch (Exception ex)
            {
                if (fileProviderEntry.CopyPath != null)
                {
                    // This read is inside the catch, so if the copy also throws, that exception
                    // leaves the method.
                    content = FileOperations.ReadAllBytes(fileProviderEntry.CopyPath);
                    if (content != null)
                    {
                        RoyalLogging.AddLogEntry($"loaded copy <{fileProviderEntry.CopyPath}> of document <{documentName}>", $"path={fileProviderEntry.Path}, copy={fileProviderEntry.CopyPath}", nameof(FileProvider), RoyalLogEntry.Severities.Warning, null, ex);
                    }
                    else
                    {
                        RoyalLogging.AddLogEntry($"failed to load document <{documentName}> and its copy", $"path={fileProviderEntry.Path}, copy={fileProviderEntry.CopyPath}", nameof(FileProvider), RoyalLogEntry.Severities.Error, null, ex);
                    }
                }
                else
                {
                    RoyalLogging.AddLogEntry($"failed to load document <{documentName}>, no copy available", $"path={fileProviderEntry.Path}", nameof(FileProvider), RoyalLogEntry.Severities.Error, null, ex);
                }
            }
            return content;
        }

        /// <summary>
        /// The copy location is chosen once, on the first load, and later loads reuse it.
        /// </summary>
        private void CreateCopy(byte[] content, FileProviderEntry fileProviderEntry)
        {
            if (fileProviderEntry.CopyPath == null)
            {
                var absolutePath = FileOperations.ToAbsolutePath(fileProviderEntry.Path);
                var documentsFolder = FileOperations.ToAbsolutePath(FileOperations.DocumentDir);
                var copyFolder = FileOperations.ToAbsolutePath(FileOperations.CacheDir);

                // A file already under the documents or cache folder serves as its own copy, so
                // the background write rewrites that same file with the bytes just read.
                if (absolutePath.StartsWith(documentsFolder) || absolutePath.StartsWith(copyFolder))
                {
                    fileProviderEntry.CopyPath = FileOperations.ToRelativePath(fileProviderEntry.Path);
                }
                else
                {
                    // Any other location gets a new path under the cache folder, derived from the
                    // original path.
                    fileProviderEntry.CopyPath = FileOperations.GetNewFilePath(FileOperations.CacheDir, fileProviderEntry.Path);
                }
            }
            SaveInBackground(fileProviderEntry.CopyPath, content);
        }
    }
}
