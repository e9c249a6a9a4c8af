/*
 * Reads an iTerm color scheme, an XML property list, into a TerminalPalette. Import deserializes
 * the text with XmlSerializer into the plist classes and walks the top-level dict, pairing each
 * key with the nested dict after it. GetColorHashFromXmlDict turns each nested dict's red, green
 * and blue reals into a color string through ColorHelper. The resulting name-to-color map must
 * then hold all twenty-three keys the palette reads. Any failure is caught and reported as false
 * with the exception and a null palette.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CytaTro.Utils.MimeRo.External;

namespace CytaTro.Utils.MimeRo.Importer
{
    public class iTermColorsImporter : ITerminalPaletteImporter
    {
        #region Properties

        private readonly string ItermColorsFileExtension = ".itermcolors";
        private readonly string FilterStringFormatter = @"iTerm colors scheme ({0})|{0}";

        public string FileExtension => ItermColorsFileExtension;

        public string FilterString => FilterStringFormatter;

        /// <summary>
        /// Yields "*.itermcolors".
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
                var xSerializer = new XmlSerializer(typeof(plist));
                // Ignoring DTDs lets a DOCTYPE declaration at the top of the file through, where
                // the default Prohibit setting would throw. The null resolver keeps the reader
                // from fetching any external DTD or entity.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                // Null content becomes an empty document, which fails to parse and is reported
                // through the catch.
                var xDoc = (plist) xSerializer.Deserialize(XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(content ?? "")), readerSettings));

                var valuePairs = new Dictionary<string, string>();

                // Each string item is a key and the item after it is taken as its value. The
                // nested dict is visited on the next pass, is not a string, and is skipped. A key
                // followed by anything but a dict passes null and fails inside
                // GetColorHashFromXmlDict, a key in last place reads past the array end, and a
                // repeated key keeps its last value.
                for (var i = 0; i < xDoc.dict.Items.Length; i++)
                {
                    var keyItem = xDoc.dict.Items[i] as string;

                    if (keyItem == null)
                        continue;

                    valuePairs[keyItem] = GetColorHashFromXmlDict(xDoc.dict.Items[i + 1] as plistDictDict);
                }

                // Indexing the map throws KeyNotFoundException for any absent key. All sixteen
                // Ansi colors plus the background, foreground, cursor, cursor text, bold,
                // selection and selected-text colors must therefore be present, and extra keys are
                // ignored.
                terminalPalette = new TerminalPalette
                {
                    Black = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 0 Color"],
                        Name = @"Black",
                        TerminalMapping = @"Color 0"
                    },
                    Red = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 1 Color"],
                        Name = @"Red",
                        TerminalMapping = @"Color 1"
                    },
                    Green = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 2 Color"],
                        Name = @"Green",
                        TerminalMapping = @"Color 2"
                    },
                    Yellow = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 3 Color"],
                        Name = @"Yellow",
                        TerminalMapping = @"Color 3"
                    },
                    Blue = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 4 Color"],
                        Name = @"Blue",
                        TerminalMapping = @"Color 4"
                    },
                    Magenta = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 5 Color"],
                        Name = @"Magenta",
                        TerminalMapping = @"Color 5"
                    },
                    Cyan = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 6 Color"],
                        Name = @"Cyan",
                        TerminalMapping = @"Color 6"
                    },
                    White = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 7 Color"],
                        Name = @"White",
                        TerminalMapping = @"Color 7"
                    },
                    BrightBlack = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 8 Color"],
                        Name = @"BrightBlack",
                        TerminalMapping = @"Color 8"
                    },
                    BrightRed = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 9 Color"],
                        Name = @"BrightRed",
                        TerminalMapping = @"Color 9"
                    },
                    BrightGreen = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 10 Color"],
                        Name = @"BrightGreen",
                        TerminalMapping = @"Color 10"
                    },
                    BrightYellow = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 11 Color"],
                        Name = @"BrightYellow",
                        TerminalMapping = @"Color 11"
                    },
                    BrightBlue = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 12 Color"],
                        Name = @"BrightBlue",
                        TerminalMapping = @"Color 12"
                    },
                    BrightMagenta = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 13 Color"],
                        Name = @"BrightMagenta",
                        TerminalMapping = @"Color 13"
                    },
                    BrightCyan = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 14 Color"],
                        Name = @"BrightCyan",
                        TerminalMapping = @"Color 14"
                    },
                    BrightWhite = new Color
                    {
                        DefaultColor = valuePairs[@"Ansi 15 Color"],
                        Name = @"BrightWhite",
                        TerminalMapping = @"Color 15"
                    },
                    Background = new Color
                    {
                        DefaultColor = valuePairs[@"Background Color"],
                        Name = @"Background",
                        TerminalMapping = @"Background"
                    },
                    Foreground = new Color()
                    {
                        DefaultColor = valuePairs[@"Foreground Color"],
                        Name = @"Foreground",
                        TerminalMapping = @"Foreground"
                    },
                    CursorBackground = new Color()
                    {
                        DefaultColor = valuePairs[@"Cursor Color"],
                        Name = @"CursorBackground",
                        TerminalMapping = @"CursorColor"
                    },
                    CursorForeground = new Color()
                    {
                        DefaultColor = valuePairs[@"Cursor Text Color"],
                        Name = @"CursorForeground",
                        TerminalMapping = @"TextCursorColor"
                    },
                    BoldForeground = new Color()
                    {
                        DefaultColor = valuePairs[@"Bold Color"],
                        Name = @"BoldForeground",
                        TerminalMapping = @"CustomBoldColor"
                    },
                    SelectionBackground = new Color()
                    {
                        DefaultColor = valuePairs[@"Selection Color"],
                        Name = @"SelectionBackground",
                        TerminalMapping = @"SelectionBackground"
                    },
                    SelectionForeground = new Color()
                    {
                        DefaultColor = valuePairs[@"Selected Text Color"],
                        Name = @"SelectionForeground",
                        TerminalMapping = @"SelectionColor"
                    }
                };
            }
            catch (Exception ex)
            {
                // Catches XML, cast and lookup errors alike. The palette is assigned only after
                // the whole initializer succeeds, so it stays null here.
                exception = ex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one color from a nested dict by scanning for keys that start with Red, Green or
        /// Blue and reading the decimal that follows each.
        /// </summary>
        private string GetColorHashFromXmlDict(plistDictDict plistDictDict)
        {
            // Components missing from the dict stay 0, so a dict holding only a Red entry of 1
            // yields r = 1, g = 0, b = 0.
            decimal r = 0, g = 0, b = 0;

            // For items "Red Component", 1, "Green Component", 0.5, "Blue Component", 0 the loop
            // ends with r = 1, g = 0.5 and b = 0, while the value items themselves are skipped as
            // non-strings.
            for (var i = 0; i < plistDictDict.Items.Length; i++)
            {
                var occurrence = plistDictDict.Items[i] as string;

                if (occurrence == null)
                    continue;

                // The unboxing cast needs the next item to be a real element. A string there
                // throws InvalidCastException, and a matching key in last place throws
                // IndexOutOfRangeException.
                if (occurrence.StartsWith(@"Blue"))
                    b = (decimal) plistDictDict.Items[i + 1];

                // The three checks re-read the same item independently and match by prefix. Keys
                // starting with anything else, such as an alpha entry, are skipped, and a later
                // key with the same prefix overwrites an earlier one.
                var keyItem = plistDictDict.Items[i] as string;
                if (keyItem != null)
                    if (keyItem.StartsWith(@"Green"))
                        g = (decimal) plistDictDict.Items[i + 1];

                var dictItem = plistDictDict.Items[i] as string;

                if (dictItem != null && dictItem.StartsWith(@"Red"))
                    r = (decimal) plistDictDict.Items[i + 1];
            }

            // Passes the three decimals to ColorHelper.ConvertRgbaToHex, whose string becomes the
            // DefaultColor assigned in Import.
            return ColorHelper.ConvertRgbaToHex(r, g, b);
        }

        #endregion
    }
}
