/*
 * Maps UI icons to platform-specific image sources and renders embedded image resources into
 * SkiaSharp bitmaps. Init must run first. It picks a path prefix and a file set by
 * Device.RuntimePlatform, then fills the static properties from strings through Xamarin.Forms'
 * implicit string-to-FileImageSource conversion. Until Init runs, every image property is null and
 * ImagePath is empty. DrawImage looks for an embedded SVG first and falls back to an Android PNG,
 * and both lookups check one lazily built set of manifest resource names. GetRoyalObjectIcon and
 * GetCustomImage turn a model object into an icon key or into decoded custom image bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SkiaSharp;
using Svg.Skia;
using TaltaBex;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Common
{
    public static class Images
    {
        #region Properties

        /// <summary>
        /// Prefix put in front of file names by Init, GetFlatFilename and GetImagePath. It is empty
        /// until Init runs and is set to empty on Android, so Android names are bare file names. On
        /// other platforms it keeps whatever value it already had.
        /// </summary>
        public static string ImagePath { get; private set; } = "";

        public static FileImageSource OpenFile { get; private set; }
        public static FileImageSource Settings { get; private set; }
        public static FileImageSource Search { get; private set; }
        public static FileImageSource FilterSmall { get; private set; }
        public static FileImageSource PlaySmall { get; private set; }
        public static FileImageSource RefreshSmall { get; private set; }
        public static FileImageSource FolderPropertiesSmall { get; private set; }
        public static FileImageSource RadioChecked { get; private set; }
        public static FileImageSource RadioUnchecked { get; private set; }
        public static FileImageSource More { get; private set; }
        public static FileImageSource BrowserBack { get; private set; }
        public static FileImageSource BrowserForward { get; private set; }
        public static FileImageSource BrowserReload { get; private set; }
        public static FileImageSource BrowserStop { get; private set; }
        public static FileImageSource BrowserAutoFill { get; private set; }
        public static FileImageSource Email { get; private set; }
        public static FileImageSource ArrowUp { get; private set; }
        public static FileImageSource ArrowDown { get; private set; }
        public static FileImageSource ServiceStart { get; private set; }
        public static FileImageSource ServiceStop { get; private set; }
        public static FileImageSource ServiceRestart { get; private set; }
        public static FileImageSource TerminateProcess { get; private set; }
        public static FileImageSource Details { get; private set; }
        public static FileImageSource Copy { get; private set; }
        public static FileImageSource SendMessage { get; private set; }
        public static FileImageSource ResetSession { get; private set; }
        public static FileImageSource RestartServer { get; private set; }
        public static FileImageSource Pause { get; private set; }
        public static FileImageSource SaveState { get; private set; }
        public static FileImageSource Shutdown { get; private set; }
        public static FileImageSource Start { get; private set; }
        public static FileImageSource Delete { get; private set; }
        public static FileImageSource LockdownDisabled { get; private set; }
        public static FileImageSource LockdownEnabled { get; private set; }
        /// <summary>
        /// A plain string rather than an image source. Only the Android branch of Init assigns it,
        /// so on WPF it stays null.
        /// </summary>
        public static string FolderIcon { get; private set; }
        public static FileImageSource LogoLight { get; private set; }
        public static FileImageSource LogoDark { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each string assigned here becomes a FileImageSource through implicit conversion. The
        /// switch handles only WPF and Android. On any other platform it sets nothing, and only the
        /// shared assignments after it run, using the current ImagePath. Calling Init again
        /// rebuilds the properties and re-reads DarkTheme.IsActive() for the logos.
        /// </summary>
        public static void Init()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.WPF:
                    // WPF names are .svg files with this prefix. For example, BrowserBack becomes
                    // this prefix followed by ArrowLeft.svg.
                    ImagePath = "MelteNex.XF.Resources:MelteNex.XF.Resources.Images.";
                    BrowserBack = ImagePath + "ArrowLeft.svg";
                    More = ImagePath + "SortArrowDown.svg";
                    RadioChecked = ImagePath + "RadioChecked.svg";
                    OpenFile = ImagePath + "FolderOpenOutline.svg";
                    RefreshSmall = ImagePath + "RefreshSmall.svg";
                    BrowserReload = ImagePath + "RefreshWhite.svg";
                    FilterSmall = ImagePath + "FilterSmall.svg";
                    FolderPropertiesSmall = ImagePath + "InformationOutline.svg";
                    BrowserForward = ImagePath + "ArrowRight.svg";
                    PlaySmall = ImagePath + "Play.svg";
                    Search = ImagePath + "Search.svg";
                    Settings = ImagePath + "CogOutline.svg";
                    BrowserStop = ImagePath + "Close.svg";
                    BrowserAutoFill = ImagePath + "RefreshCredentials.svg";
                    Email = ImagePath + "MailOutline.svg";
                    // The same DarkTheme.IsActive() result selects white or black. On WPF the two logo
                    // properties always get opposite files.
                    LogoLight = (DarkTheme.IsActive() ? "MelteNex.XF.Resources:MelteNex.XF.Resources.Images.EvolutionLogoWhite.svg" : "MelteNex.XF.Resources:MelteNex.XF.Resources.Images.EvolutionLogoBlack.svg");
                    LogoDark = (DarkTheme.IsActive() ? "MelteNex.XF.Resources:MelteNex.XF.Resources.Images.EvolutionLogoBlack.svg" : "MelteNex.XF.Resources:MelteNex.XF.Resources.Images.EvolutionLogoWhite.svg");
                    // WPF has no unchecked radio image, so callers must handle null here.
                    RadioUnchecked = null;
                    break;

                case Device.Android:
                    ImagePath = "";
                    BrowserAutoFill = ImagePath + "Redo.png";
                    PlaySmall = ImagePath + "Play.png";
                    BrowserBack = ImagePath + "ArrowLeft.png";
                    More = ImagePath + "More.png";
                    BrowserReload = ImagePath + "Refresh.png";
                    OpenFile = ImagePath + "OpenFile.png";
                    FolderPropertiesSmall = ImagePath + "FolderProperties.png";
                    FilterSmall = ImagePath + "Filter.png";
                    BrowserForward = ImagePath + "ArrowRight.png";
                    RefreshSmall = ImagePath + "Refresh.png";
                    Settings = ImagePath + "Settings.png";
                    RadioChecked = ImagePath + "Radio.png";
                    FolderIcon = "Folder.png";
                    Search = ImagePath + "Search.png";
                    RadioUnchecked = ImagePath + "RadiodUnchecked.png";
                    BrowserStop = ImagePath + "Cancel.png";
                    Email = ImagePath + "Email.png";
                    // On Android both logo properties take the same file: white while the dark
                    // theme is active, black otherwise.
                    LogoLight = (DarkTheme.IsActive() ? ImagePath + "EvolutionLogoWhite.png" : ImagePath + "EvolutionLogoBlack.png");
                    LogoDark = (DarkTheme.IsActive() ? ImagePath + "EvolutionLogoWhite.png" : ImagePath + "EvolutionLogoBlack.png");
                    break;
            }
            // These run on every platform after the switch, so they are .svg names even on
            // Android, where the empty prefix leaves them as bare file names.
            ServiceStart = ImagePath + "PlayCircle.svg";
            ArrowUp = ImagePath + "ArrowUp.svg";
            ArrowDown = ImagePath + "ArrowDown.svg";
            Pause = ImagePath + "Pause.svg";
            SendMessage = ImagePath + "Send.svg";
            Details = ImagePath + "Properties.svg";
            Start = ImagePath + "Play.svg";
            Delete = ImagePath + "Delete.svg";
            SaveState = ImagePath + "Save.svg";
            ResetSession = ImagePath + "Refresh.svg";
            Shutdown = ImagePath + "PowerStandby.svg";
            TerminateProcess = ImagePath + "Power.svg";
            ServiceStop = ImagePath + "PauseCircle.svg";
            ServiceRestart = ImagePath + "RefreshCircle.svg";
            RestartServer = ImagePath + "Restart.svg";
            Copy = ImagePath + "ContentCopy.svg";
            LockdownDisabled = ImagePath + "LockOpenVariant.svg";
            LockdownEnabled = ImagePath + "LockOutline.svg";
        }

        #region Embeded Images

        private const string ResourceRootId = "MelteNex.XF.Resources";
        static Assembly _assembly;
        /// <summary>
        /// Resolved on first use from the assembly that defines Images, then cached; every resource
        /// lookup and stream read goes through it.
        /// </summary>
        static Assembly Assembly => _assembly ?? (_assembly = typeof(Images).GetTypeInfo().Assembly);
        static HashSet<string> _resourceNames;
        /// <summary>
        /// Built once from the manifest resource names, so existence checks are set lookups. Later
        /// reads reuse the same set.
        /// </summary>
        static HashSet<string> ResourceNames => _resourceNames ?? (_resourceNames = new HashSet<string>(Assembly.GetManifestResourceNames()));

        /// <summary>
        /// Builds an icon key from ObjectType by adding suffixes in a fixed order. "RoyalFolder"
        /// becomes "RoyalFolder_wpf" on WPF and "RoyalFolder_mobile" elsewhere. A connection whose
        /// IsConnectionTemplate is true gets "_instance", but only when useTemplate is true. A
        /// RoyalToDo whose Status is not Open gets "_done" after any earlier suffix.
        /// </summary>
        public static string GetRoyalObjectIcon(RoyalBase royalObject, bool useTemplate = true)
        {
            string icon = royalObject.ObjectType;
            if (icon == "RoyalFolder")
            {
                icon += Device.RuntimePlatform == Device.WPF ? "_wpf" : "_mobile";
            }

            if (useTemplate)
            {
                if (royalObject is RoyalConnection connection && connection.IsConnectionTemplate)
                {
                    icon += "_instance";
                }
            }

            if (royalObject is RoyalToDo todo && todo.Status != RoyalToDoStatus.Open)
            {
                icon += "_done";
            }

            return icon;
        }

        /// <summary>
        /// Returns the decoded bytes of the custom image whose Size equals size, or null if the
        /// model has no custom images.
        /// </summary>
        public static byte[] GetCustomImage(RoyalBase model, int size = 32)
        {
            List<RoyalCustomImage> images = model.GetCustomImages();
            if (images == null || images.Count == 0)
                return null;

            var custom = images.FirstOrDefault(x => x.Size == size);

            if (!String.IsNullOrWhiteSpace(custom?.ImageData))
            {
                return Convert.FromBase64String(custom.ImageData);
            }

            // If there is no exact match, or the match has blank data, the first image of the
            // largest size is used. With sizes 16 and 48 and a request for 32, the 48 image is
            // returned. If that entry is blank, the result is null, even when another entry of the
            // same size has data. Invalid base64 makes Convert.FromBase64String throw.
            int max = images.Max(x => x.Size);
            custom = images.FirstOrDefault(x => x.Size == max);

            if (!String.IsNullOrWhiteSpace(custom?.ImageData))
            {
                return Convert.FromBase64String(custom.ImageData);
            }

            return null;
        }

        /// <summary>
        /// Flattens a resource path into one PNG file name. For example, "/icons/server/" is
        /// trimmed to "icons/server", then becomes "icons_server", then ImagePath +
        /// "App_icons_server.png".
        /// </summary>
        public static string GetFlatFilename(string fullname)
        {
            fullname = fullname
                .Trim('/')
                .Replace("Resources.Images", "");

            // Any name that starts with "http", including "https", is treated as a URL. It is
            // returned after only the trim and the "Resources.Images" removal.
            if (!fullname.StartsWith("http"))
            {
                fullname = fullname.Replace('/', '_').Replace('\\', '_');
                fullname = ImagePath + "App_" + fullname + ".png";
            }

            return fullname;
        }

        /// <summary>
        /// With width 32 and no height, "Server" becomes ImagePath + "Server_32_32.png". A width of
        /// zero or less ignores height and gives ImagePath + "Server.png".
        /// </summary>
        public static string GetImagePath(string name, int width, int height = -1)
        {
            if (width > 0)
            {
                if (height < 0)
                    height = width;
                return string.Format("{0}{1}_{2}_{3}.png", ImagePath, name, width, height);
            }

            return ImagePath + name + ".png";
        }

        /// <summary>
        /// Returns a width-by-height bitmap owned by the caller, or null when no matching SVG or
        /// Android PNG resource exists. An embedded SVG is preferred. The StreamReader disposes the
        /// resource stream, and the parsed picture is disposed in the finally block.
        /// </summary>
        public static SKBitmap DrawImage(string imageName, int width, int height)
        {
            if (GetImageStream(imageName, out var stream1))
            {
                using (var streamReader = new System.IO.StreamReader(stream1))
                {
                    var source = new SKSvg();
                    var skPicture = source.FromSvg(streamReader.ReadToEnd());
                    try
                    {
                        // isOpaque false gives the bitmap an alpha channel. Clear() below fills it
                        // with transparent pixels, so areas the picture does not cover stay
                        // see-through.
                        var skBitmap = new SKBitmap(width, height, false);
                        using (SKCanvas skCanvas = new SKCanvas(skBitmap))
                        {
                            skCanvas.Clear();
                            SKMatrix matrix;
                            // If either cull-rect side differs from the target, the picture is
                            // scaled uniformly so its longer side fits the shorter target side,
                            // and it is drawn from the top-left corner. A 24x24 SVG drawn into
                            // 48x32 is scaled by 32/24 = 1.333 and fills a 32x32 area.
                            if (skPicture.CullRect.Height != height)
                            {
                                var max = Math.Max((float)skPicture.CullRect.Width, (float)skPicture.CullRect.Height);
                                var num = Math.Min(width, height) / max;
                                matrix = SKMatrix.CreateScale(num, num);
                                skCanvas.DrawPicture(skPicture, ref matrix);
                            }
                            else if (skPicture.CullRect.Width != width)
                            {
                                var max = Math.Max((float)skPicture.CullRect.Width, (float)skPicture.CullRect.Height);
                                var num = Math.Min(width, height) / max;
                                matrix = SKMatrix.CreateScale(num, num);
                                skCanvas.DrawPicture(skPicture, ref matrix);
                            }
                            else
                            {
                                // The picture already matches the bitmap size, so it is drawn
                                // without a matrix.
                                skCanvas.DrawPicture(skPicture, null);
                            }

                            skCanvas.Flush();
                            skCanvas.Save();
                            return skBitmap;
                        }
                    }
                    finally
                    {
                        ((IDisposable)skPicture)?.Dispose();
                    }
                }
            }

            // Fallback to an Android PNG, using width as the size key. A 48x32 request looks for
            // the _48_48 file first and then the unsized one.
            if (!GetImageStreamFromName(imageName, width, out var stream2))
                return null;
            var skBitmap1 = SKBitmap.Decode(stream2);
            // A decoded PNG of a different size is stretched into a new bitmap of the requested
            // size; one that already matches is returned as decoded.
            if (skBitmap1.Width != width || skBitmap1.Height != height)
            {
                var resized = new SKBitmap(width, height, false);
                using (SKCanvas skCanvas = new SKCanvas(resized))
                {
                    skCanvas.DrawBitmap(skBitmap1, new SKRect(0.0f, 0.0f, width - 1, height - 1), null);
                    skCanvas.Flush();
                    skCanvas.Save();
                    return resized;
                }
            }
            return skBitmap1;
        }

        /// <summary>
        /// Maps a name to an embedded SVG resource. For example, "/Images/Icons/Server" becomes
        /// "Icons.Server", then "MelteNex.XF.Resources.Resources.Images.Icons.Server.svg". A name
        /// without '/' is used unchanged, apart from the prefix and suffix.
        /// </summary>
        private static bool GetImageStream(string name, out System.IO.Stream stream)
        {
            if (name.Contains('/'))
            {
                name = name.Trim('/').Replace("Images/", "").Replace('/', '.');
            }

            name = string.Concat(ResourceRootId + ".Resources.Images.", name, ".svg");
            if (ResourceNames.Contains(name))
            {
                stream = GetImgStream(name);
                return true;
            }

            stream = null;
            return false;
        }

        /// <summary>
        /// Unlike GetImageStream, it looks only in the Android PNG folder and takes one square
        /// size.
        /// </summary>
        private static bool GetImageStreamFromName(string name, int size, out System.IO.Stream stream)
        {
            if (name.Contains('/'))
            {
                name = name.Trim('/').Replace("Images/", "").Replace('/', '.');
            }

            // A size-specific file is preferred. For example, name "Server" with size 32 gives
            // "MelteNex.XF.Resources.Resources.Images.Android.Server_32_32.png". If that is absent,
            // the unsized "...Android.Server.png" is tried.
            string sizedName = string.Format(ResourceRootId + ".Resources.Images.{0}.{1}_{2}_{3}.png", "Android", name, size, size);
            if (ResourceNames.Contains(sizedName))
            {
                stream = GetImgStream(sizedName);
                return true;
            }

            string plainName = string.Concat(ResourceRootId + ".Resources.Images.Android.", name, ".png");
            if (ResourceNames.Contains(plainName))
            {
                stream = GetImgStream(plainName);
                return true;
            }

            stream = null;
            return false;
        }

        /// <summary>
        /// Called only with names already found in ResourceNames, so the resource exists. The
        /// caller owns and disposes the stream.
        /// </summary>
        static System.IO.Stream GetImgStream(string name) => Assembly.GetManifestResourceStream(name);
        #endregion Embeded Images

        #endregion Methods
    }
}
