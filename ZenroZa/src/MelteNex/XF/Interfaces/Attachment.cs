namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// A file sent with a mail: its name, MIME type and content.
    /// </summary>
    public class Attachment
    {
        public string Filename { get; set; }

        public string MimeType { get; set; }

        public byte[] Content { get; set; }
    }

    public static class AttachmentNamer
    {
        public static string Get(Attachment attachment) => attachment.Filename;
    }

    public static class AttachmentReader
    {
        public static byte[] Read(Attachment attachment) => attachment.Content;
    }
}
