namespace TaltaBex
{
    public class RoyalVNCConnection : RoyalConnection
    {
        public string PhysicalAddress { get => Get<string>(); set => Set(value); }

        public int Port { get => Get(5900); set => Set(value); }

        public bool EightBitMode { get => Get<bool>(); set => Set(value); }
    }

    public class RoyalFileTransferConnection : RoyalConnection
    {
        public int Protocol { get => Get<int>(); set => Set(value); }

        public int Port { get => Get(21); set => Set(value); }

        public string PhysicalAddress { get => Get<string>(); set => Set(value); }

        public bool FTPPassiveMode { get => Get<bool>(); set => Set(value); }

        public string PrivateKeyPath { get => Get<string>(); set => Set(value); }

        public string Passphrase { get => GetEncrypted(); set => SetEncrypted(value); }

        public string Passphrase_AlreadyEncrypted { get => Get<string>(null, nameof(Passphrase)); set => Set(value, nameof(Passphrase)); }
    }

    public class RoyalTeamViewerConnection : RoyalConnection
    {
        public int TeamViewerConnectionType { get => Get<int>(); set => Set(value); }

        public string TeamViewerPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string TeamViewerPassword_AlreadyEncrypted { get => Get<string>(null, nameof(TeamViewerPassword)); set => Set(value, nameof(TeamViewerPassword)); }
    }

    public class RoyalAppConnection : RoyalConnection
    {
    }

    public class RoyalPerformanceConnection : RoyalConnection
    {
    }
}
