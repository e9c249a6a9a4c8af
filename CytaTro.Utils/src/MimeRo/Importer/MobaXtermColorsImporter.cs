/*
 * Reads a line-based MobaXterm color file into a TerminalPalette. Import splits the text into
 * lines and, for each of nineteen palette slots, asks GetColor for the line named by a fixed key.
 * GetColor parses that line's comma-separated red, green and blue integers and passes them to
 * ColorHelper, whose string becomes the slot's DefaultColor. Any failure, from a missing key to a
 * malformed number, throws inside GetColor and is caught by Import, which then returns false with
 * the exception and a null palette. The three filter properties describe the file type in the
 * description|pattern form of file-dialog filters.
 */
using System;
using System.Linq;
using CytaTro.Utils.MimeRo.External;

namespace CytaTro.Utils.MimeRo.Importer
{
    /// <summary>
    ///     MobaXTerm - https://mobaxterm.mobatek.net/
    /// </summary>
    public class MobaXTermColorsImporter : ITerminalPaletteImporter
    {
        #region Properties

        private readonly string MobaXTermColorsFilterExtension = @".mobaxtermcolors";
        private readonly string MobaXTermColorsFilterString = @"MobaXTerm installation directory files (*.mobaxtermcolors)|*.mobaxtermcolors";

        public string FileExtension => MobaXTermColorsFilterExtension;

        public string FilterString => MobaXTermColorsFilterString;

        /// <summary>
        /// Yields "*.mobaxtermcolors" by putting a wildcard in front of the extension.
        /// </summary>
        public string FilterExtension => @"*" + FileExtension;

        #endregion

        #region Import

        /// <summary>
        /// Returns true only when every color line was found and parsed. On false, exception holds
        /// the cause and terminalPalette is null, because the object initializer is assigned only
        /// after all its GetColor calls succeed.
        /// </summary>
        public bool Import(string content, out Exception exception, out TerminalPalette terminalPalette)
        {
            exception = null;
            terminalPalette = null;

            try
            {
                // Splits on any line ending so each setting sits in its own entry, and "\r\n" is
                // listed before "\r" so a Windows line break counts as one separator. Blank
                // entries kept by StringSplitOptions.None match no key and do no harm. Null
                // content throws here and is reported as a failed import.
                string[] colors = content.Split(new [] {"\n", "\r\n", "\r"}, StringSplitOptions.None);

                // The Bold* keys feed the Bright* slots, mapped to Color 8 through Color 15, while
                // the plain color names map to Color 0 through Color 7, and CursorColour becomes
                // CursorBackground. BoldForeground, CursorForeground and the selection slots are
                // not set by this importer.
                terminalPalette = new TerminalPalette
                {
                    Foreground = new Color
                    {
                        DefaultColor = GetColor(colors, @"ForegroundColour"),
                        Name = @"Foreground",
                        TerminalMapping = @"Foreground"
                    },
                    Background = new Color
                    {
                        DefaultColor = GetColor(colors, @"BackgroundColour"),
                        Name = @"Background",
                        TerminalMapping = @"Background"
                    },
                    CursorBackground = new Color
                    {
                        DefaultColor = GetColor(colors, @"CursorColour"),
                        Name = @"CursorBackground",
                        TerminalMapping = @"CursorColor"
                    },
                    BrightBlack = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldBlack"),
                        Name = @"BrightBlack",
                        TerminalMapping = @"Color 8"
                    },
                    Black = new Color
                    {
                        DefaultColor = GetColor(colors, @"Black"),
                        Name = @"Black",
                        TerminalMapping = @"Color 0"
                    },
                    BrightRed = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldRed"),
                        Name = @"BrightRed",
                        TerminalMapping = @"Color 9"
                    },
                    Red = new Color
                    {
                        DefaultColor = GetColor(colors, @"Red"),
                        Name = @"Red",
                        TerminalMapping = @"Color 1"
                    },
                    BrightGreen = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldGreen"),
                        Name = @"BrightGreen",
                        TerminalMapping = @"Color 10"
                    },
                    Green = new Color
                    {
                        DefaultColor = GetColor(colors, @"Green"),
                        Name = @"Green",
                        TerminalMapping = @"Color 2"
                    },
                    BrightYellow = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldYellow"),
                        Name = @"BrightYellow",
                        TerminalMapping = @"Color 11"
                    },
                    Yellow = new Color
                    {
                        DefaultColor = GetColor(colors, @"Yellow"),
                        Name = @"Yellow",
                        TerminalMapping = @"Color 3"
                    },
                    BrightBlue = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldBlue"),
                        Name = @"BrightBlue",
                        TerminalMapping = @"Color 12"
                    },
                    Blue = new Color
                    {
                        DefaultColor = GetColor(colors, @"Blue"),
                        Name = @"Blue",
                        TerminalMapping = @"Color 4"
                    },
                    BrightMagenta = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldMagenta"),
                        Name = @"BrightMagenta",
                        TerminalMapping = @"Color 13"
                    },
                    Magenta = new Color
                    {
                        DefaultColor = GetColor(colors, @"Magenta"),
                        Name = @"Magenta",
                        TerminalMapping = @"Color 5"
                    },
                    BrightCyan = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldCyan"),
                        Name = @"BrightCyan",
                        TerminalMapping = @"Color 14"
                    },
                    Cyan = new Color
                    {
                        DefaultColor = GetColor(colors, @"Cyan"),
                        Name = @"Cyan",
                        TerminalMapping = @"Color 6"
                    },
                    BrightWhite = new Color
                    {
                        DefaultColor = GetColor(colors, @"BoldWhite"),
                        Name = @"BrightWhite",
                        TerminalMapping = @"Color 15"
                    },
                    White = new Color
                    {
                        DefaultColor = GetColor(colors, @"White"),
                        Name = @"White",
                        TerminalMapping = @"Color 7"
                    }
                };
            }
            catch (Exception ex)
            {
                // Catches every exception, including those from GetColor and Convert.ToInt32, so
                // callers learn of failure only through the return value and the out parameter.
                exception = ex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up one setting by name and returns its color string, throwing when the line is
        /// absent or its value cannot be read as three integers.
        /// </summary>
        private string GetColor(string[] colors, string valueName)
        {
            // Matching on the name plus "=" means "Black" finds a line "Black=0,0,0" but not
            // "BoldBlack=...", which only "BoldBlack" finds. Leading spaces prevent a match, and
            // only the first matching line is used.
            var found = colors.FirstOrDefault(a => a.StartsWith(valueName + @"="));

            if (found == null)
                throw new Exception($@"Couldn't find color '{valueName}'");

            // Strips the name and equals sign, so "BoldRed=255,85,85" becomes "255,85,85".
            var colorString = found.Replace(valueName + @"=", string.Empty);

            var values = colorString.Split(',');

            // Takes the first three fields as red, green and blue: for "255,85,85" it passes 255,
            // 85 and 85. Convert.ToInt32 accepts surrounding spaces but throws on other text,
            // fewer than three fields throws IndexOutOfRangeException, and extra fields are
            // ignored.
            return ColorHelper.ConvertRgbToHex(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]));
        }

        #endregion
    }
}
