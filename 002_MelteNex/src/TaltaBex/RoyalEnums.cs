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

    public static class RoyalFeatureDescriptors
    {
        public const string CurrentlyLockedDown = RoyalExtensions.HidePasswordsLockdown;
        public const string ConfiguredFeatureLockdown = RoyalExtensions.ReadOnlyLockdown;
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
