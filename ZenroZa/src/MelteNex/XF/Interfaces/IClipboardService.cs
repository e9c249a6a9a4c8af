/*
 * Declares a contract with one method that accepts text to copy.
 */
namespace MelteNex.XF.Interfaces
{
    public interface IClipboardService
    {
        void CopyText(string text);
    }
}
