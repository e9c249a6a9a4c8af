/*
 * Keeps a terminal color scheme as a dictionary of Color entries keyed by their TerminalMapping
 * text, such as "ansiRed" or "cursorBackground". The Colors array is the only JSON view of that
 * dictionary. Reading it lists the stored entries, and assigning it rebuilds the dictionary from
 * the entries that carry a mapping. Each named property reads or writes one fixed key through
 * GetTerminalColor and SetTerminalColor, and reading a key that is not yet present stores a
 * built-in default first. So reading named properties can make Colors grow, and the array depends
 * on which properties were touched before it.
 */
using System.Collections.Generic;

#pragma warning disable CA1051 // Do not declare visible instance fields
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1018 // Mark attributes with AttributeUsageAttribute
#pragma warning disable CA1036 // Override methods on comparable types
#pragma warning disable CA1065 // Do not raise exceptions in unexpected locations
#pragma warning disable CA1724 // Type names should not match namespaces
#pragma warning disable CA1303 // Do not pass literals as localized parameters
#pragma warning disable CA1500 // Variable names should not match field names
#pragma warning disable CA1307 // Specify StringComparison for clarity
#pragma warning disable CA2207 // Initialize value type static fields inline
#pragma warning disable CA1720 // Identifiers should not contain type names

namespace CytaTro.Utils.MimeRo
{
    using Newtonsoft.Json;
    using System.Linq;

    /// <summary>
    /// Overrides the base palette's flags and color list so that serialized output marks it as a
    /// terminal scheme rather than a user-interface one.
    /// </summary>
    public class TerminalPalette : Palette
    {
        public TerminalPalette()
        {
        }

        /// <summary>
        /// Copies the name, then pushes the other palette's colors through the overriding Colors
        /// setter. Only entries whose TerminalMapping is set survive, and the array itself is not
        /// stored; its items are filed by key.
        /// </summary>
        public TerminalPalette(Palette palette)
        {
            PaletteName = palette.PaletteName;
            // Field initializers run before any constructor body, so _terminalColors already
            // exists when this assignment reaches the setter.
            Colors = palette.Colors;
        }

        /// <summary>
        /// These flags have no setter, so the class always reports itself as terminal-only,
        /// whatever the JSON input says.
        /// </summary>
        [JsonProperty("userInterface")]
        public override bool UserInterface => false;

        [JsonProperty("terminal")]
        public override bool Terminal => true;

        /// <summary>
        /// This is the only serialized color data. Every named property below is JsonIgnore and
        /// reaches the JSON only through the entries held here.
        /// </summary>
        [JsonProperty("colors")]
        public override Color[] Colors
        {
            get
            {
                // Lists the entries now in the dictionary, including defaults created by earlier
                // reads. If nothing has yet set or read a color, the array is empty.
                return _terminalColors.Values.ToArray();
            }

            set
            {
                // Assigning replaces the whole set. A key absent from the new array is gone until
                // a named property reads it back as its default.
                _terminalColors.Clear();

                // A null array throws here when enumerated, and because Clear has already run, the
                // palette is left empty.
                foreach (var color in value)
                {
                    // Entries without a mapping are dropped silently. Keys compare
                    // case-sensitively, so an entry mapped to "BoldForeground" would not be found
                    // by the BoldForeground property, which uses "boldforeground".
                    if (color.TerminalMapping != null)
                    {
                        // When two entries share a mapping, the later one in the array replaces
                        // the earlier one.
                        _terminalColors[color.TerminalMapping] = color;
                    }
                }
            }
        }

        /// <summary>
        /// Each named property maps to one fixed key. The keys mix camelCase (such as
        /// "selectionForeground") and all-lowercase (such as "boldforeground"), and incoming Colors
        /// entries must match that spelling exactly.
        /// </summary>
        [JsonIgnore]
        public Color Black
        {
            get => GetTerminalColor("ansiBlack");
            set => SetTerminalColor("ansiBlack", value);
        }

        [JsonIgnore]
        public Color Red
        {
            get => GetTerminalColor("ansiRed");
            set => SetTerminalColor("ansiRed", value);
        }

        [JsonIgnore]
        public Color Green
        {
            get => GetTerminalColor("ansiGreen");
            set => SetTerminalColor("ansiGreen", value);
        }

        [JsonIgnore]
        public Color Yellow
        {
            get => GetTerminalColor("ansiYellow");
            set => SetTerminalColor("ansiYellow", value);
        }

        [JsonIgnore]
        public Color Blue
        {
            get => GetTerminalColor("ansiBlue");
            set => SetTerminalColor("ansiBlue", value);
        }

        [JsonIgnore]
        public Color Magenta
        {
            get => GetTerminalColor("ansiMagenta");
            set => SetTerminalColor("ansiMagenta", value);
        }

        [JsonIgnore]
        public Color Cyan
        {
            get => GetTerminalColor("ansiCyan");
            set => SetTerminalColor("ansiCyan", value);
        }

        [JsonIgnore]
        public Color White
        {
            get => GetTerminalColor("ansiWhite");
            set => SetTerminalColor("ansiWhite", value);
        }

        [JsonIgnore]
        public Color BrightBlack
        {
            get => GetTerminalColor("ansiBrightBlack");
            set => SetTerminalColor("ansiBrightBlack", value);
        }

        [JsonIgnore]
        public Color BrightRed
        {
            get => GetTerminalColor("ansiBrightRed");
            set => SetTerminalColor("ansiBrightRed", value);
        }

        [JsonIgnore]
        public Color BrightGreen
        {
            get => GetTerminalColor("ansiBrightGreen");
            set => SetTerminalColor("ansiBrightGreen", value);
        }

        [JsonIgnore]
        public Color BrightYellow
        {
            get => GetTerminalColor("ansiBrightYellow");
            set => SetTerminalColor("ansiBrightYellow", value);
        }

        [JsonIgnore]
        public Color BrightBlue
        {
            get => GetTerminalColor("ansiBrightBlue");
            set => SetTerminalColor("ansiBrightBlue", value);
        }

        [JsonIgnore]
        public Color BrightMagenta
        {
            get => GetTerminalColor("ansiBrightMagenta");
            set => SetTerminalColor("ansiBrightMagenta", value);
        }

        [JsonIgnore]
        public Color BrightCyan
        {
            get => GetTerminalColor("ansiBrightCyan");
            set => SetTerminalColor("ansiBrightCyan", value);
        }

        [JsonIgnore]
        public Color BrightWhite
        {
            get => GetTerminalColor("ansiBrightWhite");
            set => SetTerminalColor("ansiBrightWhite", value);
        }

        [JsonIgnore]
        public Color Foreground
        {
            get => GetTerminalColor("foreground");
            set => SetTerminalColor("foreground", value);
        }

        [JsonIgnore]
        public Color BoldForeground
        {
            get => GetTerminalColor("boldforeground");
            set => SetTerminalColor("boldforeground", value);
        }

        [JsonIgnore]
        public Color Background
        {
            get => GetTerminalColor("background");
            set => SetTerminalColor("background", value);
        }

        [JsonIgnore]
        public Color BoldBackground
        {
            get => GetTerminalColor("boldbackground");
            set => SetTerminalColor("boldbackground", value);
        }

        [JsonIgnore]
        public Color Bold
        {
            get => GetTerminalColor("bold");
            set => SetTerminalColor("bold", value);
        }

        [JsonIgnore]
        public Color SelectionForeground
        {
            get => GetTerminalColor("selectionForeground");
            set => SetTerminalColor("selectionForeground", value);
        }

        [JsonIgnore]
        public Color SelectionBackground
        {
            get => GetTerminalColor("selectionBackground");
            set => SetTerminalColor("selectionBackground", value);
        }

        [JsonIgnore]
        public Color CursorForeground
        {
            get => GetTerminalColor("cursorForeground");
            set => SetTerminalColor("cursorForeground", value);
        }

        [JsonIgnore]
        public Color CursorBackground
        {
            get => GetTerminalColor("cursorBackground");
            set => SetTerminalColor("cursorBackground", value);
        }

        /// <summary>
        /// Backing store shared by Colors and all the named properties, keyed by TerminalMapping.
        /// It is readonly, so the same instance is only cleared and refilled, never replaced.
        /// </summary>
        private readonly Dictionary<string, Color> _terminalColors = new Dictionary<string, Color>();

        /// <summary>
        /// Lazy read: a missing key is filled with its default and stored, so this getter changes
        /// state. For example, on an empty palette, reading Red stores a Color with DefaultColor
        /// "#BB0000", and Colors then returns that one entry.
        /// </summary>
        private Color GetTerminalColor(string terminalMapping)
        {
            if (!_terminalColors.ContainsKey(terminalMapping))
            {
                _terminalColors[terminalMapping] = GetDefaultTerminalColor(terminalMapping);
            }

            return _terminalColors[terminalMapping];
        }

        /// <summary>
        /// Stores the color under the key and writes that key onto the color itself. This way the
        /// next Colors read and re-assignment files it under the same key, whatever mapping it
        /// carried before.
        /// </summary>
        private void SetTerminalColor(string terminalMapping, Color color)
        {
            color.TerminalMapping = terminalMapping;
            _terminalColors[terminalMapping] = color;
        }

        /// <summary>
        /// Built-in defaults for the 25 keys the named properties use. Each default carries its own
        /// key, so it survives a round trip through Colors unchanged.
        /// </summary>
        private Color GetDefaultTerminalColor(string terminalMapping)
        {
            switch (terminalMapping)
            {
                case "ansiBlack": return new Color { DefaultColor = "#000000", Name = "Black", TerminalMapping = terminalMapping };
                case "ansiRed": return new Color { DefaultColor = "#BB0000", Name = "Red", TerminalMapping = terminalMapping };
                case "ansiGreen": return new Color { DefaultColor = "#00BB00", Name = "Green", TerminalMapping = terminalMapping };
                case "ansiYellow": return new Color { DefaultColor = "#BBBB00", Name = "Yellow", TerminalMapping = terminalMapping };
                case "ansiBlue": return new Color { DefaultColor = "#0000BB", Name = "Blue", TerminalMapping = terminalMapping };
                case "ansiMagenta": return new Color { DefaultColor = "#BB00BB", Name = "Magenta", TerminalMapping = terminalMapping };
                case "ansiCyan": return new Color { DefaultColor = "#00BBBB", Name = "Cyan", TerminalMapping = terminalMapping };
                case "ansiWhite": return new Color { DefaultColor = "#BBBBBB", Name = "White", TerminalMapping = terminalMapping };
                case "ansiBrightBlack": return new Color { DefaultColor = "#555555", Name = "Bright Black", TerminalMapping = terminalMapping };
                case "ansiBrightRed": return new Color { DefaultColor = "#FF5555", Name = "Bright Red", TerminalMapping = terminalMapping };
                case "ansiBrightGreen": return new Color { DefaultColor = "#55FF55", Name = "Bright Green", TerminalMapping = terminalMapping };
                case "ansiBrightYellow": return new Color { DefaultColor = "#FFFF55", Name = "Bright Yellow", TerminalMapping = terminalMapping };
                case "ansiBrightBlue": return new Color { DefaultColor = "#5555FF", Name = "Bright Blue", TerminalMapping = terminalMapping };
                case "ansiBrightMagenta": return new Color { DefaultColor = "#FF55FF", Name = "Bright Magenta", TerminalMapping = terminalMapping };
                case "ansiBrightCyan": return new Color { DefaultColor = "#55FFFF", Name = "Bright Cyan", TerminalMapping = terminalMapping };
                case "ansiBrightWhite": return new Color { DefaultColor = "#FFFFFF", Name = "Bright White", TerminalMapping = terminalMapping };
                // These defaults reuse ANSI values: foreground matches White's #BBBBBB, background
                // matches Black's #000000, and boldbackground matches Bright Black's #555555.
                case "foreground": return new Color { DefaultColor = "#BBBBBB", Name = "Foreground", TerminalMapping = terminalMapping };
                case "boldforeground": return new Color { DefaultColor = "#FFFFFF", Name = "BoldForeground", TerminalMapping = terminalMapping };
                case "background": return new Color { DefaultColor = "#000000", Name = "Background", TerminalMapping = terminalMapping };
                case "boldbackground": return new Color { DefaultColor = "#555555", Name = "BoldBackground", TerminalMapping = terminalMapping };
                case "bold": return new Color { DefaultColor = "#FFFFFF", Name = "Bold", TerminalMapping = terminalMapping };
                case "selectionForeground": return new Color { DefaultColor = "#586E75", Name = "Selection Foreground", TerminalMapping = terminalMapping };
                case "selectionBackground": return new Color { DefaultColor = "#555555", Name = "Selection Background", TerminalMapping = terminalMapping };
                case "cursorForeground": return new Color { DefaultColor = "#000000", Name = "Cursor Foreground", TerminalMapping = terminalMapping };
                case "cursorBackground": return new Color { DefaultColor = "#00FF00", Name = "Cursor Background", TerminalMapping = terminalMapping };
            }

            // Any key outside the list gets a black entry that still carries the requested
            // mapping, so it can be stored and listed like the others.
            return new Color { DefaultColor = "#000000", Name = "terminalMapping", TerminalMapping = terminalMapping };
        }
    }
}
