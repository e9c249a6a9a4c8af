using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MelteNex.XF.Interfaces;
using Xamarin.Essentials;

namespace MelteNex.XF.Services
{
    /// <summary>
    /// Files in the app's data folder; relative names are taken from there.
    /// </summary>
    public class FileOperations : IFileOperations
    {
        public string DocumentDir => FileSystem.AppDataDirectory;

        public string CacheDir => FileSystem.CacheDirectory;

        public bool Exists(string path) => File.Exists(ToAbsolutePath(path));

        public void Delete(string filename) => File.Delete(ToAbsolutePath(filename));

        /// <summary>A path in the folder for the file's name that is not taken yet: "name (2).ext" and so on</summary>
        public string GetNewFilePath(string folder, string file)
        {
            var path = Path.Combine(ToAbsolutePath(folder), Path.GetFileName(file));
            for (int i = 2; File.Exists(path); i++)
                path = Path.Combine(ToAbsolutePath(folder), $"{Path.GetFileNameWithoutExtension(file)} ({i}){Path.GetExtension(file)}");
            return path;
        }

        public string ReadAllText(string filename) => File.ReadAllText(ToAbsolutePath(filename));

        public void WriteAllText(string filename, string content) => File.WriteAllText(ToAbsolutePath(filename), content);

        public byte[] ReadAllBytes(string filename) => File.ReadAllBytes(ToAbsolutePath(filename));

        public Task<byte[]> ReadAllBytesAsync(string filename, CancellationToken cancellationToken = default) => File.ReadAllBytesAsync(ToAbsolutePath(filename), cancellationToken);

        public void WriteAllBytes(string filename, byte[] content) => File.WriteAllBytes(ToAbsolutePath(filename), content);

        public Task WriteAllBytesAsync(string filename, byte[] content, CancellationToken cancellationToken = default) => File.WriteAllBytesAsync(ToAbsolutePath(filename), content, cancellationToken);

        public string ToAbsolutePath(string filename) => Path.Combine(DocumentDir, filename);

        public string ToRelativePath(string filename) => Path.GetRelativePath(DocumentDir, filename);

        public StreamWriter AppendText(string path) => File.AppendText(ToAbsolutePath(path));

        public string[] ReadAllLines(string path) => Exists(path) ? File.ReadAllLines(ToAbsolutePath(path)) : new string[0];
    }
}
