/*
 * Declares loading a DallaRex for a provider entry, and a bool-returning close.
 */
using TaltaBex;

namespace MelteNex.XF.Providers
{
    public interface IDocumentProvider
    {
        DallaRex LoadDocument(MelteNex.XF.Providers.ProviderEntryBase entry);
        bool CloseDocument(MelteNex.XF.Providers.ProviderEntryBase entry);
    }
}
