/*
 * Imports a file shared into the app by URI and records it as a recent document. A file URI is
 * recorded by its own path. A content URI is read fully into memory, written to a path chosen by
 * GetFilePath, and recorded only when it had content. GetFilePath prefers the name the provider
 * reports and otherwise falls back to a unique temporary path in the cache directory.
 */
using System.IO;
using Android.Content;
using Android.Database;
using Android.Net;
using RoyalUtils;
using MelteNex.XF.Interfaces;
using Xamarin.Essentials;
using File = Java.IO.File;
using Stream = System.IO.Stream;

internal class SharedFileImporter
{
    private readonly IFileOperations FileOps;

    public SharedFileImporter (IFileOperations fileOps)
    {
        FileOps = fileOps;
    }
    public void ImportSharedUri (Uri uri)
    {
        string path = null;
        // Any other scheme leaves path null, so nothing is recorded.
        if (uri.Scheme == ContentResolver.SchemeFile)
        {
            path = uri.Path;
        }
        else if (uri.Scheme == ContentResolver.SchemeContent)
        {
            byte[] contents;
            Context context = Platform.CurrentActivity;
            using (Stream iStream = context.ContentResolver?.OpenInputStream(uri))
            {
                using MemoryStream memoryStream = new MemoryStream();
                // A missing content resolver or stream leaves the memory stream empty, so contents
                // becomes an empty array and nothing is written.
                iStream?.CopyTo(memoryStream);
                contents = memoryStream.ToArray();
            }

            if (contents?.Length > 0)
            {
                path = GetFilePath(uri);
                FileOps.WriteAllBytes (path, contents);
            }
        }

        if (!string.IsNullOrEmpty (path))
        {
            RecentDocuments.AddRecentDocument (path);
        }
    }

    private string GetFilePath(Uri uri)
    {
        string path;
        ICursor cursor = Platform.CurrentActivity.ContentResolver.Query (uri, null, null, null, null);
        try
        {
            if (cursor?.MoveToFirst () == true)
            {
                string[] columnNames = cursor.GetColumnNames ();
                // Picks the first column whose lowercased name contains "name", for example
                // "_display_name".
                string name = System.Linq.Enumerable.FirstOrDefault (columnNames, n => n.ToLowerInvariant ().Contains ("name"));
                if (name != null)
                {
                    // GetFileName strips directory parts and "." or ".." are rejected, so the copy
                    // stays inside DocumentDir.
                    string fileName = Path.GetFileName (cursor.GetString (cursor.GetColumnIndex (name)));
                    if (!string.IsNullOrEmpty (fileName) && fileName != "." && fileName != "..")
                    {
                        return FileOps.GetNewFilePath (FileOps.DocumentDir, fileName);
                    }
                }
            }
        }
        finally
        {
            // The cursor is closed on every exit, including the early return with a document path.
            cursor?.Close ();
        }

        // CreateTempFile reserves a unique name; the file is then deleted, so only its path is
        // returned for the caller to write.
        File temp = File.CreateTempFile ("tempFile", ".tmp", Platform.CurrentActivity.CacheDir);
        if (temp.Exists ())
        {
            temp.Delete ();
        }

        path = temp.AbsolutePath;
        return path;
    }
}
