using System;
using System.Linq;
using System.Text;
using CytaTro.Utils.MimeRo;
using CytaTro.Utils.MimeRo.Importer;
using Xunit;

namespace MelteNex.Tests
{
    public class TerminalColorImportTests
    {
        private static TerminalPalette Import(ITerminalPaletteImporter importer, string content)
        {
            bool ok = importer.Import(content, out Exception error, out TerminalPalette palette);
            Assert.True(ok, error?.ToString());
            return palette;
        }

        private static string ITermEntry(string key, string red, string green, string blue) =>
            $"<key>{key}</key><dict><key>Alpha Component</key><real>1</real><key>Blue Component</key><real>{blue}</real>" +
            $"<key>Color Space</key><string>sRGB</string><key>Green Component</key><real>{green}</real>" +
            $"<key>Red Component</key><real>{red}</real></dict>";

        private static readonly string[] ITermExtraSlots = { "Background Color", "Foreground Color", "Cursor Color",
            "Cursor Text Color", "Bold Color", "Selection Color", "Selected Text Color" };

        private static string ITermFile()
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" " +
                "\"http://www.apple.com/DTDs/PropertyList-1.0.dtd\">\n<plist version=\"1.0\">\n<dict>\n");
            var names = Enumerable.Range(0, 16).Select(i => $"Ansi {i} Color").Concat(ITermExtraSlots);
            foreach (string name in names)
            {
                sb.Append(name == "Ansi 4 Color" ? ITermEntry(name, "0", "0", "1")
                    : name == "Ansi 1 Color" ? ITermEntry(name, "1", "0.5", "0.2")
                    : name == "Background Color" ? ITermEntry(name, "0", "0.5", "0")
                    : ITermEntry(name, "0.1", "0.1", "0.1")).Append('\n');
            }
            return sb.Append("</dict>\n</plist>\n").ToString();
        }

        [Fact]
        public void ITermPlistGivesComponentsInRedGreenBlueOrder()
        {
            TerminalPalette palette = Import(new iTermColorsImporter(), ITermFile());

            Assert.Equal("#0000FF", palette.Blue.DefaultColor);
            Assert.Equal("#FF8033", palette.Red.DefaultColor);
            Assert.Equal("#008000", palette.Background.DefaultColor);
            Assert.Equal("#1A1A1A", palette.SelectionForeground.DefaultColor);
        }

        [Fact]
        public void MobaXtermIniGivesNamedColours()
        {
            string[] names = { "ForegroundColour", "BackgroundColour", "CursorColour", "Black", "Red", "Green", "Yellow", "Magenta",
                "Cyan", "White", "BoldBlack", "BoldRed", "BoldGreen", "BoldYellow", "BoldMagenta", "BoldCyan", "BoldWhite" };
            string content = "[Colors]\r\nDefaultColorScheme=0\r\n" + string.Join("\r\n", names.Select(n => n + "=10,20,30"))
                + "\r\nBoldBlue=85,85,255\r\nBlue=0,0,238\r\n";

            TerminalPalette palette = Import(new MobaXTermColorsImporter(), content);

            Assert.Equal("#0000EE", palette.Blue.DefaultColor);
            Assert.Equal("#5555FF", palette.BrightBlue.DefaultColor);
            Assert.Equal("#0A141E", palette.Foreground.DefaultColor);
        }

        [Fact]
        public void PuttyColoursGiveNormalAndBoldPairsInPuttyOrder()
        {
            string content = string.Join("\n", Enumerable.Range(0, 22).Select(i =>
                $"Colour{i}=" + (i == 8 ? "187,0,0" : i == 14 ? "0,0,187" : i == 15 ? "85,85,255" : $"{i},{i},{i}")));

            TerminalPalette palette = Import(new PuTTYColorsImporter(), content);

            Assert.Equal("#BB0000", palette.Red.DefaultColor);
            Assert.Equal("#0000BB", palette.Blue.DefaultColor);
            Assert.Equal("#5555FF", palette.BrightBlue.DefaultColor);
            Assert.Equal("#070707", palette.BrightBlack.DefaultColor);
            Assert.Equal("#010101", palette.BoldForeground.DefaultColor);
            Assert.Equal("#151515", palette.BrightWhite.DefaultColor);
        }

        [Fact]
        public void WindowsTerminalSchemeGivesNameAndColours()
        {
            const string content = @"{ ""name"": ""Campbell"", ""background"": ""#0C0C0C"", ""foreground"": ""#CCCCCC"",
                ""black"": ""#0C0C0C"", ""red"": ""#C50F1F"", ""green"": ""#13A10E"", ""yellow"": ""#C19C00"", ""blue"": ""#0037DA"",
                ""purple"": ""#881798"", ""cyan"": ""#3A96DD"", ""white"": ""#CCCCCC"", ""brightBlack"": ""#767676"",
                ""brightRed"": ""#E74856"", ""brightGreen"": ""#16C60C"", ""brightYellow"": ""#F9F1A5"", ""brightBlue"": ""#3B78FF"",
                ""brightPurple"": ""#B4009E"", ""brightCyan"": ""#61D6D6"", ""brightWhite"": ""#F2F2F2"" }";

            TerminalPalette palette = Import(new WindowsTerminalColorsImporter(), content);

            Assert.Equal("Campbell", palette.PaletteName);
            Assert.Equal("#0037DA", palette.Blue.DefaultColor);
            Assert.Equal("#881798", palette.Magenta.DefaultColor);
            Assert.Equal("#CCCCCC", palette.Foreground.DefaultColor);
        }

        [Fact]
        public void RoyalColorsJsonGivesItsColoursAndDefaultsForTheRest()
        {
            const string content = @"{ ""paletteName"": ""Mine"", ""userInterface"": false, ""terminal"": true, ""colors"": [
                { ""name"": ""Blue"", ""defaultColor"": ""#1020FF"", ""terminalMapping"": ""ansiBlue"" },
                { ""name"": ""Background"", ""defaultColor"": ""#101010"", ""terminalMapping"": ""background"" },
                { ""name"": ""Accent"", ""defaultColor"": ""#ABCDEF"" } ] }";

            TerminalPalette palette = Import(new RoyalTermColorsImporter(), content);

            Assert.Equal("Mine", palette.PaletteName);
            Assert.Equal(2, palette.Colors.Length);
            Assert.Equal("#1020FF", palette.Blue.DefaultColor);
            Assert.Equal("#101010", palette.Background.DefaultColor);
            Assert.Equal("#BB0000", palette.Red.DefaultColor);
        }

        [Theory]
        [InlineData(0, "<plist version=\"1.0\"><dict><key>Ansi 0 Color</key></dict></plist>")]
        [InlineData(1, "Black=0,0,0\nRed=1,2")]
        [InlineData(2, "Colour0=1,2,x")]
        [InlineData(3, "[1, 2]")]
        [InlineData(4, "{ \"paletteName\": \"\", \"colors\": [] }")]
        public void InvalidContentReturnsFalseWithTheException(int importerIndex, string content)
        {
            ITerminalPaletteImporter[] importers = { new iTermColorsImporter(), new MobaXTermColorsImporter(),
                new PuTTYColorsImporter(), new WindowsTerminalColorsImporter(), new RoyalTermColorsImporter() };

            bool ok = importers[importerIndex].Import(content, out Exception error, out TerminalPalette palette);

            Assert.False(ok);
            Assert.NotNull(error);
            Assert.Null(palette);
        }
    }
}
