namespace TaltaBex
{
    public enum ObjectScopes
    {
        All,
        AllObjects,
        Any,
        Document,
        ExternalIDs,
        IncludingSubObjects,
        ObjectAndItsChilds,
        Store
    }

    public enum RoyalSaveOption
    {
        ExistingFile,
        NewFile
    }

    public static class RoyalToDoStatus
    {
        public const int Open = 0;
        public const int Completed = 1;
    }
}

namespace TaltaBex
{
    public enum ProxyModes
    {
        Default,
        NativeMobile
    }
}
