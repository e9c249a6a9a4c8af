/*
 * Declares read-only display size as integer height and width, plus a scale.
 */
namespace MelteNex.XF.Interfaces
{
    public interface IDisplay
    {
        int Height { get; }

        int Width { get; }

        double Scale { get; }
    }
}
