using System;

namespace TaltaBex
{
    public class RoyalGatewayBase : RoyalConnection
    {
        public string SecureGatewayHost { get => Get<string>(); set => Set(value); }

        public int SecureGatewayPort { get => Get(22); set => Set(value); }

        public int SecureGatewayCredentialMode { get => Get<int>(); set => Set(value); }

        public Guid SecureGatewayCredentialID { get => Get<Guid>(); set => Set(value); }

        public string SecureGatewayCredentialName { get => Get<string>(); set => Set(value); }

        public string SecureGatewayUsername { get => Get<string>(); set => Set(value); }

        public string SecureGatewayPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string SecureGatewayPassword_AlreadyEncrypted { get => Get<string>(null, nameof(SecureGatewayPassword)); set => Set(value, nameof(SecureGatewayPassword)); }

        public Guid DependsOnSecureGatewayID { get => Get<Guid>(); set => Set(value); }

        public string SecureGatewayFingerprint { get => Get<string>(); set => Set(value); }

        public override CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            return ResolveCredential(ConnectionCredentialMode(SecureGatewayCredentialMode), SecureGatewayCredentialID, SecureGatewayCredentialName, SecureGatewayUsername, SecureGatewayPassword);
        }

        /// <summary>Gateway modes count 1 = user/password, 2 = by ID, 3 = by name; ResolveCredential counts from 1 = parent</summary>
        protected static int ConnectionCredentialMode(int gatewayMode) => gatewayMode > 0 ? gatewayMode + 1 : 0;
    }

    public class RoyalSecureGateway : RoyalGatewayBase
    {
    }

    public class RoyalManagementEndpoint : RoyalGatewayBase
    {
        public string DraroTecHost { get => Get<string>(); set => Set(value); }

        public int DraroTecPort { get => Get<int>(); set => Set(value); }

        public int DraroTecProtocol { get => Get<int>(); set => Set(value); }

        public int DraroTecTimeout { get => Get(30); set => Set(value); }

        public int DraroTecCredentialMode { get => Get<int>(); set => Set(value); }

        public Guid DraroTecCredentialID { get => Get<Guid>(); set => Set(value); }

        public string DraroTecCredentialName { get => Get<string>(); set => Set(value); }

        public string DraroTecUsername { get => Get<string>(); set => Set(value); }

        public string DraroTecPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string DraroTecPassword_AlreadyEncrypted { get => Get<string>(null, nameof(DraroTecPassword)); set => Set(value, nameof(DraroTecPassword)); }

        public override CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            return ResolveCredential(ConnectionCredentialMode(DraroTecCredentialMode), DraroTecCredentialID, DraroTecCredentialName, DraroTecUsername, DraroTecPassword);
        }
    }

    public class RoyalRDSGateway : RoyalConnection
    {
        public string GatewayHostName { get => Get<string>(); set => Set(value); }

        public int GatewayCredentialMode { get => Get<int>(); set => Set(value); }

        public Guid GatewayCredentialID { get => Get<Guid>(); set => Set(value); }

        public string GatewayCredentialName { get => Get<string>(); set => Set(value); }

        public string GatewayUserName { get => Get<string>(); set => Set(value); }

        public string GatewayPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string GatewayPassword_AlreadyEncrypted { get => Get<string>(null, nameof(GatewayPassword)); set => Set(value, nameof(GatewayPassword)); }

        public override CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            return ResolveCredential(GatewayCredentialMode, GatewayCredentialID, GatewayCredentialName, GatewayUserName, GatewayPassword);
        }
    }
}
