/*
 * Loads a RoyalTerm color file, which is JSON for the Palette type, checks it with IsValid and
 * turns it into a TerminalPalette through that type's own constructor.
 */
using System;
using Newtonsoft.Json;
using CytaTro.Utils.MimeRo.External;

namespace CytaTro.Utils.MimeRo.Importer
{
    public class RoyalTermColorsImporter : ITerminalPaletteImporter
    {
        #region Properties

        private readonly string RoyalTermColorsFileExtension = @".royalcolors";
        private readonly string RoyalTermColorsFilterStringFormatter = @"RoyalTerm colors scheme ({0})|{0}";

        public string FileExtension => RoyalTermColorsFileExtension;

        public string FilterString => RoyalTermColorsFilterStringFormatter;

        public string FilterExtension => @"*" + FileExtension;

        #endregion

        #region Import

        public bool Import(string content, out Exception exception, out TerminalPalette terminalPalette)
        {
            exception = null;
            terminalPalette = null;

            Palette palette = null;

            try
            {
                palette = JsonConvert.DeserializeObject<Palette>(content);

                // A document that deserializes to null makes this call throw, so it fails like any
                // invalid content. An IsValid result of false is turned into a FormatException.
                if (!palette.IsValid())
                {
                    throw new FormatException(@"Invalid content");
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            // This runs outside the try, so an exception from the constructor reaches the caller
            // instead of the out parameter.
            terminalPalette = new TerminalPalette(palette);
            return true;
        }

        #endregion
    }
}
