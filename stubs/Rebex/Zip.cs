// Stand-in for the paid Rebex library: password-protected ZIP archives on SharpZipLib (AES-256 entries).
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Rebex.IO.Compression
{
    public enum ArchiveStreamCloseMode
    {
        CloseStream,
        KeepStreamOpen
    }

    public enum CompressionMethod
    {
        Stored,
        Deflate,
        Deflate64
    }

    public enum EncryptionAlgorithm
    {
        None,
        Aes256
    }

    public enum ArchiveSaveMode
    {
        Immediate,
        Delayed
    }

    public class ZipItem
    {
        internal ZipItem(string name, byte[] content)
        {
            Name = name;
            this.content = content;
        }

        readonly byte[] content;

        public string Name { get; }

        public bool IsFile => content != null;

        public byte[] ExtractToArray()
        {
            return (byte[])content.Clone();
        }
    }

    public class ZipArchive : IDisposable
    {
        readonly Stream stream;
        readonly ArchiveStreamCloseMode closeMode;
        readonly List<KeyValuePair<string, byte[]>> added = new List<KeyValuePair<string, byte[]>>();

        public ZipArchive(Stream stream, ArchiveStreamCloseMode closeMode)
        {
            this.stream = stream;
            this.closeMode = closeMode;
        }

        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Deflate;

        public int CompressionLevel { get; set; } = 6;

        public EncryptionAlgorithm EncryptionAlgorithm { get; set; }

        public string Password { get; set; }

        public ArchiveSaveMode SaveMode { get; set; }

        public void AddFile(Stream source, string name)
        {
            MemoryStream copy = new MemoryStream();
            source.CopyTo(copy);
            added.Add(new KeyValuePair<string, byte[]>(name, copy.ToArray()));
            if (SaveMode == ArchiveSaveMode.Immediate)
                Save();
        }

        public void Save()
        {
            stream.SetLength(0);
            using (ZipOutputStream zip = new ZipOutputStream(stream) { IsStreamOwner = false })
            {
                zip.SetLevel(CompressionMethod == CompressionMethod.Stored ? 0 : Math.Min(9, Math.Max(0, CompressionLevel)));
                if (EncryptionAlgorithm != EncryptionAlgorithm.None)
                    zip.Password = Password;
                foreach (KeyValuePair<string, byte[]> item in added)
                {
                    ZipEntry entry = new ZipEntry(item.Key) { Size = item.Value.Length };
                    if (EncryptionAlgorithm == EncryptionAlgorithm.Aes256)
                        entry.AESKeySize = 256;
                    zip.PutNextEntry(entry);
                    zip.Write(item.Value, 0, item.Value.Length);
                    zip.CloseEntry();
                }
                zip.Finish();
            }
        }

        public IEnumerable<ZipItem> GetItems()
        {
            List<ZipItem> items = new List<ZipItem>();
            stream.Position = 0;
            using (ZipFile zip = new ZipFile(stream, true) { Password = Password })
            {
                foreach (ZipEntry entry in zip)
                {
                    if (!entry.IsFile)
                    {
                        items.Add(new ZipItem(entry.Name, null));
                        continue;
                    }
                    using (Stream input = zip.GetInputStream(entry))
                    using (MemoryStream content = new MemoryStream())
                    {
                        input.CopyTo(content);
                        items.Add(new ZipItem(entry.Name, content.ToArray()));
                    }
                }
            }
            return items;
        }

        public void Dispose()
        {
            if (closeMode == ArchiveStreamCloseMode.CloseStream)
                stream.Dispose();
        }
    }
}
