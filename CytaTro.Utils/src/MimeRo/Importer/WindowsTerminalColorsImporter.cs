/*
 * Imports a JSON color scheme by deserializing it into WindowsTerminalPalette and copying its
 * named colors into a TerminalPalette. The sixteen ANSI colors, background and foreground are set,
 * and the scheme's name becomes PaletteName. The cursor, bold and selection slots are left unset.
 * Deserialization errors or a null result are caught and reported as false with the exception.
 */
using System;
using Newtonsoft.Json;
using CytaTro.Utils.MimeRo.External;

namespace CytaTro.Utils.MimeRo.Importer
{
    /// <summary>
    ///     Windows Terminal - https://github.com/Microsoft/Terminal
    /// </summary>
    public class WindowsTerminalColorsImporter : ITerminalPaletteImporter
    {
        #region Properties

        /// <summary>
        /// FileExtension is empty, so FilterExtension is written out as "*.json" here instead of
        /// being built from it as in the other importers. Building it from the extension would give
        /// only "*".
        /// </summary>
        private readonly string WindowsTerminalColorsFileExtension = "";
        private readonly string WindowsTerminalColorsFilterString = @"Windows Terminal colors scheme (*.json)|*.json";
        private readonly string WindowsTerminalColorsFilterExtension = @"*" + @".json";

        public string FileExtension => WindowsTerminalColorsFileExtension;

        public string FilterString => WindowsTerminalColorsFilterString;

        public string FilterExtension => WindowsTerminalColorsFilterExtension;

        #endregion

        #region Import

        /// <summary>
        /// Returns true once the palette is built. On failure terminalPalette stays null, because
        /// the initializer is assigned only after every property read succeeds.
        /// </summary>
        public bool Import(string content, out Exception exception, out TerminalPalette terminalPalette)
        {
            exception = null;
            terminalPalette = null;

            try
            {
                // Content such as "null" deserializes to a null object. The first member read
                // below then throws NullReferenceException, which the catch turns into a false
                // result.
                var foo = JsonConvert.DeserializeObject<WindowsTerminalPalette>(content);

                // Values are copied without conversion or checks, so a color absent from the JSON
                // arrives as whatever the deserializer left in that property. Purple and
                // BrightPurple feed the Magenta and BrightMagenta slots.
                terminalPalette = new TerminalPalette
                {
                    PaletteName = foo.Name,
                    Black = new Color
                    {
                        DefaultColor = foo.Black,
                        Name = @"Black",
                        TerminalMapping = @"Color 0"
                    },
                    Red = new Color
                    {
                        DefaultColor = foo.Red,
                        Name = @"Red",
                        TerminalMapping = @"Color 1"
                    },
                    Green = new Color
                    {
                        DefaultColor = foo.Green,
                        Name = @"Green",
                        TerminalMapping = @"Color 2"
                    },
                    Yellow = new Color
                    {
                        DefaultColor = foo.Yellow,
                        Name = @"Yellow",
                        TerminalMapping = @"Color 3"
                    },
                    Blue = new Color
                    {
                        DefaultColor = foo.Blue,
                        Name = @"Blue",
                        TerminalMapping = @"Color 4"
                    },
                    Magenta = new Color
                    {
                        DefaultColor = foo.Purple,
                        Name = @"Magenta",
                        TerminalMapping = @"Color 5"
                    },
                    Cyan = new Color
                    {
                        DefaultColor = foo.Cyan,
                        Name = @"Cyan",
                        TerminalMapping = @"Color 6"
                    },
                    White = new Color
                    {
                        DefaultColor = foo.White,
                        Name = @"White",
                        TerminalMapping = @"Color 7"
                    },
                    BrightBlack = new Color
                    {
                        DefaultColor = foo.BrightBlack,
                        Name = @"BrightBlack",
                        TerminalMapping = @"Color 8"
                    },

                    BrightRed = new Color
                    {
                        DefaultColor = foo.BrightRed,
                        Name = @"BrightRed",
                        TerminalMapping = @"Color 9"
                    },
                    BrightGreen = new Color
                    {
                        DefaultColor = foo.BrightGreen,
                        Name = @"BrightGreen",
                        TerminalMapping = @"Color 10"
                    },
                    BrightYellow = new Color
                    {
                        DefaultColor = foo.BrightYellow,
                        Name = @"BrightYellow",
                        TerminalMapping = @"Color 11"
                    },
                    BrightBlue = new Color
                    {
                        DefaultColor = foo.BrightBlue,
                        Name = @"BrightBlue",
                        TerminalMapping = @"Color 12"
                    },
                    BrightMagenta = new Color
                    {
                        DefaultColor = foo.BrightPurple,
                        Name = @"BrightMagenta",
                        TerminalMapping = @"Color 13"
                    },
                    BrightCyan = new Color
                    {
                        DefaultColor = foo.BrightCyan,
                        Name = @"BrightCyan",
                        TerminalMapping = @"Color 14"
                    },
                    BrightWhite = new Color
                    {
                        DefaultColor = foo.BrightWhite,
                        Name = @"BrightWhite",
                        TerminalMapping = @"Color 15"
                    },
                    Background = new Color
                    {
                        DefaultColor = foo.Background,
                        Name = @"Background",
                        TerminalMapping = @"Background"
                    },
                    Foreground = new Color
                    {
                        DefaultColor = foo.Foreground,
                        Name = @"Foreground",
                        TerminalMapping = @"Foreground"
                    }
                };
            }
            catch (Exception ex)
            {
                // Catches everything, so malformed JSON or a type mismatch is reported through the
                // out parameter rather than thrown.
                exception = ex;
                return false;
            }

            return true;
        }

        #endregion
    }
}
