namespace MelteNex.XF.Android
{
    public static class PathResolver
    {
        /// <summary>Turns an icon name or path into the base name of a drawable resource</summary>
        public static string Resolve(string name) => System.IO.Path.GetFileNameWithoutExtension(name.Trim('/').Replace('/', '_').Replace('\\', '_'));
    }
}
