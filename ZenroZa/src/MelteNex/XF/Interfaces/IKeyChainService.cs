/*
 * Declares storing and reading one keychain string, plus a support check.
 */
namespace MelteNex.XF.Interfaces
{
    public interface IKeyChainService
    {
        bool IsSupported();
        string GetKeyChainData();
        void SetKeyChainData(string data);
    }
}
