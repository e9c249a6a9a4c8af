using System.Collections.Generic;

namespace CytaTro.Utils.MimeRo
{
    /// <summary>
    /// The palettes the app builds its theme from.
    /// </summary>
    public sealed class MimeRoStore
    {
        public static MimeRoStore Instance { get; } = new MimeRoStore();

        public List<Palette> Palettes { get; } = new List<Palette>
        {
            new Palette { PaletteName = "GitHub", UserInterface = true, Colors = new Color[0] },
            new Palette { PaletteName = "MutiX DEF16", Terminal = true, Colors = new Color[0] }
        };
    }
}
