using System;

namespace CytaTro.Utils.MimeRo.Importer
{
    public interface ITerminalPaletteImporter
    {
        string FileExtension { get; }

        string FilterString { get; }

        string FilterExtension { get; }

        bool Import(string content, out Exception exception, out TerminalPalette terminalPalette);
    }
}
