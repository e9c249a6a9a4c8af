/*
 * Reads a PuTTY color scheme made of ColourN=r,g,b lines into a TerminalPalette. Import splits the
 * content into lines and fills twenty-two palette slots, each from a fixed ColourN key looked up
 * by GetColor. GetColor parses three integers and converts them through ColorHelper. A missing key
 * or malformed value throws, and Import catches it and reports false with the exception and a null
 * palette. The filter properties describe the file type in the description|pattern form.
 */
using System;
using System.Linq;
using CytaTro.Utils.MimeRo.External;

namespace CytaTro.Utils.MimeRo.Importer
{
    public class PuTTYColorsImporter : ITerminalPaletteImporter
    {
        #region Properties

        private readonly string PuttyColorsFilterExtension = @".putty-colors";
        private readonly string PuttyColorsFilterString = @"PuTTY colors scheme (*.putty-colors)|*.putty-colors";

        public string FileExtension => PuttyColorsFilterExtension;

        public string FilterString => PuttyColorsFilterString;

        /// <summary>
        /// Yields "*.putty-colors".
        /// </summary>
        public string FilterExtension => @"*" + FileExtension;

        #endregion

        #region Import

        public bool Import(string content, out Exception exception, out TerminalPalette terminalPalette)
        {
            exception = null;
            terminalPalette = null;

            try
            {
                // "\r\n" comes before "\r" so a Windows line break splits once, and null content
                // throws here and becomes a false result.
                string[] colors = content.Split(new [] {"\n", "\r\n", "\r"}, StringSplitOptions.None);

                // Colour0 to Colour5 fill the foreground, background and cursor slots, with
                // Colour1 and Colour3 both given the CustomBoldColor mapping. From Colour6 on,
                // even numbers are the normal colors and odd numbers their bright forms: Colour6
                // is Black (Color 0) and Colour7 is BrightBlack (Color 8), up to Colour20 White
                // (Color 7) and Colour21 BrightWhite (Color 15).
                terminalPalette = new TerminalPalette
                {
                    Foreground = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour0"),
                        Name = @"Foreground",
                        TerminalMapping = @"Foreground"
                    },
                    BoldForeground = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour1"),
                        Name = @"BoldForeground",
                        TerminalMapping = @"CustomBoldColor"
                    },
                    Background = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour2"),
                        Name = @"Background",
                        TerminalMapping = @"Background"
                    },
                    BoldBackground = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour3"),
                        Name = @"BoldBackground",
                        TerminalMapping = @"CustomBoldColor"
                    },
                    CursorForeground = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour4"),
                        Name = @"CursorForeground",
                        TerminalMapping = @"TextCursorColor"
                    },
                    CursorBackground = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour5"),
                        Name = @"CursorBackground",
                        TerminalMapping = @"CursorColor"
                    },
                    Black = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour6"),
                        Name = @"Black",
                        TerminalMapping = @"Color 0"
                    },
                    Red = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour8"),
                        Name = @"Red",
                        TerminalMapping = @"Color 1"
                    },
                    Green = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour10"),
                        Name = @"Green",
                        TerminalMapping = @"Color 2"
                    },
                    Yellow = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour12"),
                        Name = @"Yellow",
                        TerminalMapping = @"Color 3"
                    },
                    Blue = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour14"),
                        Name = @"Blue",
                        TerminalMapping = @"Color 4"
                    },
                    Magenta = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour16"),
                        Name = @"Magenta",
                        TerminalMapping = @"Color 5"
                    },
                    Cyan = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour18"),
                        Name = @"Cyan",
                        TerminalMapping = @"Color 6"
                    },
                    White = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour20"),
                        Name = @"White",
                        TerminalMapping = @"Color 7"
                    },
                    BrightBlack = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour7"),
                        Name = @"BrightBlack",
                        TerminalMapping = @"Color 8"
                    },
                    BrightRed = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour9"),
                        Name = @"BrightRed",
                        TerminalMapping = @"Color 9"
                    },
                    BrightGreen = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour11"),
                        Name = @"BrightGreen",
                        TerminalMapping = @"Color 10"
                    },
                    BrightYellow = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour13"),
                        Name = @"BrightYellow",
                        TerminalMapping = @"Color 11"
                    },
                    BrightBlue = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour15"),
                        Name = @"BrightBlue",
                        TerminalMapping = @"Color 12"
                    },
                    BrightMagenta = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour17"),
                        Name = @"BrightMagenta",
                        TerminalMapping = @"Color 13"
                    },
                    BrightCyan = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour19"),
                        Name = @"BrightCyan",
                        TerminalMapping = @"Color 14"
                    },
                    BrightWhite = new Color
                    {
                        DefaultColor = GetColor(colors, @"Colour21"),
                        Name = @"BrightWhite",
                        TerminalMapping = @"Color 15"
                    }
                };
            }
            catch (Exception ex)
            {
                // Every failure, including a missing ColourN line, ends here, and terminalPalette
                // stays null because the initializer never finished.
                exception = ex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the color string for one ColourN setting, or throws when the line is missing or
        /// its value is not three integers.
        /// </summary>
        private string GetColor(string[] colors, string valueName)
        {
            // The trailing "=" keeps numbered keys apart: "Colour1=" matches "Colour1=..." but not
            // "Colour10=..." or "Colour19=...", which share its start. The first matching line
            // wins.
            var found = colors.FirstOrDefault(a => a.StartsWith(valueName + @"="));

            if (found == null)
                throw new Exception($@"Couldn't find color {valueName}");

            var colorString = found.Replace(valueName + @"=", string.Empty);
            // TrimEnd treats "Colour" as a set of characters, so it strips any trailing run of C,
            // o, l, u and r rather than the word itself. A value such as "187,187,187" passes
            // through unchanged.
            var colorStringTrimmed = colorString.TrimEnd(@"Colour".ToCharArray());

            var values = colorStringTrimmed.Split(',');

            // Parses the first three fields as red, green and blue. Fewer fields or non-numeric
            // text throws, which Import reports as failure, and extra fields are ignored.
            return ColorHelper.ConvertRgbToHex(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]));
        }

        #endregion
    }
}
