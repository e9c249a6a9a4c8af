using QuasaVan.Document;

namespace TaltaBex
{
    public class RoyalSSHConnection : RoyalConnection
    {
        public void SetConnectionType(string propertyName, string connectionType)
        {
            Set(connectionType, propertyName);
        }

        public string ConnectionType => Get(RR.QuasaVanDocumentImporter_ConnectionType_SSH, RR.QuasaVanDocumentImporter_ConnectionType);

        public bool IsTelnetConnection => ConnectionType == RR.QuasaVanDocumentImporter_ConnectionType_Telnet;

        public int Port { get => Get(IsTelnetConnection ? 23 : 22); set => Set(value); }

        public string PortName { get => Get<string>(); set => Set(value); }

        public int BaudRate { get => Get(9600); set => Set(value); }

        public int DataBits { get => Get(8); set => Set(value); }

        public int Parity { get => Get<int>(); set => Set(value); }

        public int StopBits { get => Get(1); set => Set(value); }

        public string CustomCommandOSX { get => Get<string>(); set => Set(value); }

        public string PhysicalAddress { get => Get<string>(); set => Set(value); }

        public string PrivateKeyPath { get => Get<string>(); set => Set(value); }

        public string Passphrase { get => GetEncrypted(); set => SetEncrypted(value); }

        public string Passphrase_AlreadyEncrypted { get => Get<string>(null, nameof(Passphrase)); set => Set(value, nameof(Passphrase)); }
    }
}
