/*
 * Declares file-system operations over document and cache folders: existence checks, deletion,
 * path building, conversion between absolute and relative paths, and reads and writes of text,
 * bytes and lines, with async byte variants that take an optional cancellation token.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace MelteNex.XF.Interfaces
{
    public interface IFileOperations
    {
        string DocumentDir { get; }
        string CacheDir { get; }
        bool Exists(string path);
        void Delete(string filename);
        string GetNewFilePath(string folder, string file);
        string ReadAllText(string filename);
        void WriteAllText(string filename, string content);
        byte[] ReadAllBytes(string filename);
        /// <summary>
        /// Passing no token uses default, a token that never cancels.
        /// </summary>
        Task<byte[]> ReadAllBytesAsync(string filename, CancellationToken cancellationToken = default);
        void WriteAllBytes(string filename, byte[] content);
        Task WriteAllBytesAsync(string filename, byte[] content, CancellationToken cancellationToken = default);
        string ToAbsolutePath(string filename);
        string ToRelativePath(string filename);
        StreamWriter AppendText(string path);
        string[] ReadAllLines(string path);
    }
}
