/*
 * Declares a contract whose only member, Open, takes no arguments and returns nothing.
 */
namespace MelteNex.XF.Interfaces
{
    public interface IFileChooser
    {
        void Open();
    }
}
