/*
 * Builds the release-notes page as HTML. An embedded Markdown-like resource is read as text,
 * turned line by line into HTML fragments, and placed into a fixed page template along with an
 * optional video and the app version. GetHtml drives this by calling GetBase for the raw text and
 * GetReleaseNoting for the conversion. A bracketed prefix can limit a line to Android or iOS.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelteNex.XF.Helpers;
using MelteNex.XF.Services;
using MelteNex.XF.Settings;
using MelteNex.XF.Views;
using RoyalUtils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels
{
    public class ReleaseNotesViewModel : LocalWebViewModel
    {
        public override string NavigationKey => nameof(ReleaseNotesViewModel);

        /// <summary>
        /// Page template with the placeholders {iconvideo}, {data} and {version}, which GetHtml
        /// fills by plain string replacement; the fixed Footer keeps the version at the bottom.
        /// </summary>
        private string _html = @"
<html>
<head>
	<title>
		Release Notes
	</title>
    <style type=""text/css"">
        .Footer {
          position: fixed;
          left: 0;
          bottom: 0;
          width: 100%;
          text-align: center;
        }
        .section {
          font-weight: bold;    
          font-size: larger;      
        }
    </style>
</head>
<body class=""royal_background_color royal_text_color detail-pane"">
    {iconvideo}    
	{data}
    <div class=""royal_background_color royal_text_color Footer""><hr><h2>{version}</h2></div>
</body>
</html>
";

        public ReleaseNotesViewModel() : base("Release Notes")
        {
        }

        protected override string GetHtml()
        {
            var releaseNotingString = GetReleaseNoting(GetBase());
            // The looping video is inserted only on mobile; on other platforms the placeholder
            // becomes empty.
            var vcs = (Constants.IsMobile ? "<br/><br/><video width=\"280\" loop autoplay><source src=\"Images/RoyalTS.mp4\" type=\"video/mp4\"></video><br/><br/>" : "");
            // {data} is replaced last, so text inside the notes that looks like a placeholder is
            // left as written.
            return _html.Replace("{iconvideo}", vcs).Replace("{version}",AppInfo.VersionString).Replace("{data}", releaseNotingString);
        }

        static string GetBase()
        {
            string base64Data;
            using (var stream = typeof(ReleaseNotesViewModel).Assembly.GetManifestResourceStream("MelteNex.XF.Release.md"))
            using (var reader = new StreamReader(stream))
                base64Data = reader.ReadToEnd();

            return base64Data;
        }

        static string GetReleaseNoting(string baseString)
        {
            var builder = new StringBuilder();
            // True while a list section is open: the first list item after a blank line sets it,
            // and the next blank line clears it and writes a paragraph tag.
            var addedSection = false;

            foreach (var line in baseString.AsSpan().LineSplit())
            {
                var cleanLine = line.Trim();

                if (cleanLine.StartsWith("[android]".AsSpan()))
                {
                    if (Device.RuntimePlatform != Device.Android)
                        continue;

                    // Strips the 9-character "[android]" prefix so the rest is parsed like any
                    // other line, e.g. "[android] * Fix" becomes "* Fix".
                    cleanLine = cleanLine.Slice(9).Trim();
                }
                else if (cleanLine.StartsWith("[ios]".AsSpan()))
                {
                    if (Device.RuntimePlatform != Device.iOS)
                        continue;

                    // Strips the 5-character "[ios]" prefix; lines for the other platform were
                    // skipped above and leave the section flag untouched.
                    cleanLine = cleanLine.Slice(5).Trim();
                }

                if (cleanLine.IsWhiteSpace())
                {
                    if (addedSection)
                    {
                        builder.AppendLine("<p>");
                        addedSection = false;
                    }
                    continue;
                }

                // *List item
                if (cleanLine.StartsWith("* ".AsSpan()))
                {
                    if (!addedSection)
                    {
                        builder.AppendLine("<ul>");
                        addedSection = true;
                    }

                    cleanLine = cleanLine.Slice(2);
                    builder.Append("<ul><li>");

                    // [Tag] at the beginning of the item
                    if (cleanLine[0] == '[')
                    {
                        var cos = cleanLine.IndexOf(']');
                        if (cos > 0)
                        {
                            // Takes the text between the brackets: for "[Fix] Crash", cos is 4 and
                            // the slice is "Fix", written as a section paragraph with id "fix",
                            // and the item text goes on after the bracket.
                            var cut = cleanLine.Slice(1, cos-1);
                            builder.Append(@"<p class=""section"" id=""");
                            builder.Append(cut.ToString().ToLowerInvariant());
                            builder.Append(@""">");
                            builder.Append(cut.ToString());
                            builder.Append("</p>");
                            cleanLine = cleanLine.Slice(cos + 1);
                        }
                    }

                    builder.AppendLine($"{cleanLine.ToString()}</li></ul>");
                }
                else if (cleanLine.StartsWith("# ".AsSpan()))
                {
                    cleanLine = cleanLine.Slice(2);
                    builder.AppendLine($"<p><strong><h2>{cleanLine.ToString()}</h2></strong></p>");
                }
                else if (cleanLine.StartsWith("## ".AsSpan()))
                {
                    // A "## " line never matches the "# " test above, because its second character
                    // is '#'.
                    cleanLine = cleanLine.Slice(3);
                    builder.AppendLine($"<p class=\"section\">{cleanLine.ToString()}</p>");
                }
                else
                {
                    // Lines with any other start go only to debug output and are not added to the
                    // HTML.
                    Debug.WriteLine($"Appending unknown beginning ({cleanLine.ToString()}) to browser");
                }
            }

            // Closes a section that is still open when the input ends without a trailing blank
            // line.
            if (addedSection)
            {
                builder.AppendLine("<p>");
            }

            return builder.ToString();
        }
    }
}
