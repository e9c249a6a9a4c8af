/*
 * Holds string constants used as message names; being abstract, the class cannot be instantiated
 * directly.
 */
namespace MelteNex.XF.Services
{
    public abstract class Message
    {
        public const string ThemeChanged = "ThemeChanged";
        public const string RefreshFolder = "RefreshFolder";
    }
}
