using System;

namespace TaltaBex
{
    public class RoyalRDSConnection : RoyalConnection
    {
        public int RDPPort { get => Get(3389); set => Set(value); }

        public string PhysicalAddress { get => Get<string>(); set => Set(value); }

        public bool ConnectToAdministerOrConsole { get => Get<bool>(); set => Set(value); }

        public bool NetworkLevelAuthentication { get => Get<bool>(); set => Set(value); }

        public bool SmartSizing { get => Get<bool>(); set => Set(value); }

        public bool SmartReconnect { get => Get<bool>(); set => Set(value); }

        public int HyperVMode { get => Get<int>(); set => Set(value); }

        public string HyperVInstance { get => Get<string>(); set => Set(value); }

        public int HyperVPort { get => Get(2179); set => Set(value); }

        public bool HyperVEnhancedSessionMode { get => Get<bool>(); set => Set(value); }

        public int GatewayUsageMethod { get => Get<int>(); set => Set(value); }

        public int GatewayMode { get => Get<int>(); set => Set(value); }

        public string GatewayHostName { get => Get<string>(); set => Set(value); }

        public int GatewayCredentialMode { get => Get<int>(); set => Set(value); }

        public Guid GatewayCredentialID { get => Get<Guid>(); set => Set(value); }

        public string GatewayCredentialName { get => Get<string>(); set => Set(value); }

        public string GatewayUserName { get => Get<string>(); set => Set(value); }

        public string GatewayPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string GatewayPassword_AlreadyEncrypted { get => Get<string>(null, nameof(GatewayPassword)); set => Set(value, nameof(GatewayPassword)); }

        public int DesktopWidth { get => Get<int>(); set => Set(value); }

        public int DesktopHeight { get => Get<int>(); set => Set(value); }

        public int ColorDepth { get => Get(32); set => Set(value); }

        RoyalRDSGateway RDSGateway => RDSGatewayUsageMode > 0 && RDSGatewayID != Guid.Empty ? Store?.GetObjectByID(RDSGatewayID) as RoyalRDSGateway : null;

        public int EffectiveRDSGatewayUsageMethod => RDSGateway != null ? RDSGatewayUsageMode : GatewayUsageMethod;

        public string EffectiveRDSGatewayHostName => RDSGateway?.GatewayHostName ?? GatewayHostName;

        public int EffectiveRDSGatewayCredentialMode => RDSGateway?.GatewayCredentialMode ?? GatewayCredentialMode;

        public Guid EffectiveRDSGatewayCredentialID => RDSGateway?.GatewayCredentialID ?? GatewayCredentialID;

        public string EffectiveRDSGatewayCredentialName => RDSGateway?.GatewayCredentialName ?? GatewayCredentialName;

        public string EffectiveRDSGatewayUserName => RDSGateway?.GatewayUserName ?? GatewayUserName;

        public string EffectiveRDSGatewayPassword => RDSGateway != null ? RDSGateway.GatewayPassword : GatewayPassword;
    }
}
