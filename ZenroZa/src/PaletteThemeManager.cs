/*
 * Builds the color palettes for the current app theme and flattens every palette color into a
 * lookup from "PaletteName_ColorName" to a hex string. ApplyTheme drives everything: it stores the
 * theme, rebuilds the palette lists from the shared MimeRoStore plus a built-in six-color palette,
 * then refills the cache by picking each color's light or dark variant. The lookup methods only
 * read that cache, so before ApplyTheme they find nothing, and ResolveColor returns the resource's
 * own Color value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CytaTro.Utils.MimeRo;
using TaltaBex;
using Xamarin.Forms;
using Color = CytaTro.Utils.MimeRo.Color;

internal class PaletteThemeManager
{
    /// <summary>
    /// Keyed by GetColorKey, e.g. palette "Phoenix" and color "Red" give "Phoenix_Red".
    /// </summary>
    private readonly Dictionary<string, string> _cachedColors = new Dictionary<string, string>(100);
    /// <summary>
    /// Wrapped copies of the store palettes flagged Terminal; they are rebuilt on each ApplyTheme.
    /// </summary>
    private readonly List<TerminalPalette> _terminalPalettes = new List<TerminalPalette>();
    private readonly List<Palette> _palettes = new List<Palette>();

    private OSAppTheme _theme;
    public OSAppTheme Theme { get => _theme; private set => _theme = value; }

    public List<TerminalPalette> TerminalPalettes => _terminalPalettes;
    public List<Palette> Palettes => _palettes;


    /// <summary>
    /// Order matters: UpdateColorCache reads both Theme and Palettes, so these must be set before
    /// it runs.
    /// </summary>
    internal void ApplyTheme(OSAppTheme theme)
    {
        Theme = theme;
        InitPalette();
        UpdateColorCache();
    }

    /// <summary>
    /// Get Hex color from color Name (depending on app theme)
    /// </summary>
    public string ResolveColor(RoyalBase themedResource)
    {
        // On a miss, the resource's Color string is returned unchanged. A null ColorName makes
        // TryGetValue throw.
        if(!_cachedColors.TryGetValue(themedResource.ColorName, out string value))
            return themedResource.Color;//Return as it is, maybe it's already a hex color
        return value;
    }

    public bool TryGetNamedColor(string colorName, out string hexColor)
    {
        return _cachedColors.TryGetValue(colorName, out hexColor);
    }

    public bool TryGetPaletteColor(Palette palette, Color color, out string hexColor)
    {
        // Same format as GetColorKey, so it matches the keys built by UpdateColorCache.
        var colorName = $"{palette.PaletteName}_{color.Name}";

        return TryGetNamedColor(colorName, out hexColor);
    }

    /// <summary>
    /// Uses the current theme in order to retreive the correct Color
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    private string GetColor(Color color)
    {
        // Only Light and Dark are mapped. A missing variant falls back to DefaultColor, and any
        // other theme value throws, which stops UpdateColorCache after the cache has been cleared.
        switch (Theme)
        {
            case OSAppTheme.Light:
                return color.LightColor ?? color.DefaultColor;
            case OSAppTheme.Dark:
                return color.DarkColor ?? color.DefaultColor;
            default:
                throw new ArgumentException($"The OSAppTheme used is not currently handled.");
        }
    }

    private Palette GetPalette()
    {
        // Only DefaultColor is set on each color below, so GetColor uses it whenever LightColor or
        // DarkColor is null.
        Palette palette = new Palette
        {
            Colors = new Color[6],
            PaletteName = "Phoenix",
            Terminal = false,
            UserInterface = true
        };

        palette.Colors[0] = new Color()
        {
            Name = "Black",
            DefaultColor = Xamarin.Forms.Color.Black.ToHex()
        };
        palette.Colors[1] = new Color()
        {
            Name = "Gray",
            DefaultColor = Xamarin.Forms.Color.Gray.ToHex()
        };
        palette.Colors[2] = new Color()
        {
            Name = "Red",
            DefaultColor = Xamarin.Forms.Color.Red.ToHex()
        };
        palette.Colors[3] = new Color()
        {
            Name = "Green",
            DefaultColor = Xamarin.Forms.Color.Green.ToHex()
        };
        palette.Colors[4] = new Color()
        {
            Name = "Blue",
            DefaultColor = Xamarin.Forms.Color.Blue.ToHex()
        };
        palette.Colors[5] = new Color()
        {
            Name = "Yellow",
            DefaultColor = Xamarin.Forms.Color.Yellow.ToHex()
        };

        return palette;
    }


    /// <summary>
    /// Use this method to get the Color resource key.
    /// </summary>
    private static string GetColorKey(Palette palette, Color color)
    {
        return $"{palette.PaletteName}_{color.Name}";
    }

    private void InitPalette()
    {
        // Clearing first keeps repeated ApplyTheme calls from piling up duplicate palettes.
        _terminalPalettes.Clear();
        _palettes.Clear();

        // The GitHub palette goes first, ahead of the built-in one. The loop below adds it again,
        // because it filters out only one name.
        var mainPalette = MimeRoStore.Instance.Palettes.FirstOrDefault(p => p.PaletteName == "GitHub");
        _palettes.Add(mainPalette);

        _palettes.Add(GetPalette());

        // Every store palette except the excluded name is added; those flagged Terminal also go
        // into the terminal list.
        var palettes = MimeRoStore.Instance.Palettes.Where(p => p.PaletteName != "MutiX DEF16");
        foreach (var palette in palettes)
        {
            if(palette.Terminal)
            {
                //Add terminal colors
                _terminalPalettes.Add(new TerminalPalette(palette));
            }

            //Add Palette
            _palettes.Add(palette);
        }
    }

    private void UpdateColorCache()
    {
        // Palettes are walked in list order, so when several palettes produce the same key, the
        // last one's value wins.
        var allPalettes = Palettes;

        _cachedColors.Clear();

        foreach (var palette in allPalettes)
        {
            var colors = palette.Colors;
            for (int i = 0; i < colors.Length; i++)
            {
                var color = colors[i];
                var colorKey = GetColorKey(palette, color);
                var colorValue = GetColor(color);

                // Indexer assignment rather than Add, so a duplicate key overwrites its entry
                // instead of throwing.
                _cachedColors[colorKey] = colorValue;
            }
        }
    }
}
