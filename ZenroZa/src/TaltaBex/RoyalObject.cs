using System;
using System.Linq;
using System.Threading.Tasks;
using XLabs.Ioc;

namespace TaltaBex
{
    public class RoyalObject : RoyalBase
    {
        public bool CredentialFromParent { get => Get<bool>(); set => Set(value); }

        public int CredentialMode { get => Get<int>(); set => Set(value); }

        public Guid CredentialId { get => Get<Guid>(); set => Set(value); }

        public string CredentialName { get => Get<string>(); set => Set(value); }

        public string CredentialUsername { get => Get<string>(); set => Set(value); }

        public string CredentialPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string CredentialPassword_AlreadyEncrypted { get => Get<string>(null, nameof(CredentialPassword)); set => Set(value, nameof(CredentialPassword)); }

        public int CredentialKeyMode { get => Get<int>(); set => Set(value); }

        public byte[] CredentialKeyContent { get => Get<byte[]>(); set => Set(value); }

        public string CredentialKeyFile { get => Get<string>(); set => Set(value); }

        public string CredentialPassphrase { get => GetEncrypted(); set => SetEncrypted(value); }

        public string CredentialPassphrase_AlreadyEncrypted { get => Get<string>(null, nameof(CredentialPassphrase)); set => Set(value, nameof(CredentialPassphrase)); }

        public bool PreConnectTaskFromParent { get => Get<bool>(); set => Set(value); }

        public int PreConnectTaskMode { get => Get<int>(); set => Set(value); }

        public Guid PreConnectTaskId { get => Get<Guid>(); set => Set(value); }

        public string PreConnectTaskName { get => Get<string>(); set => Set(value); }

        public bool PostDisconnectTaskFromParent { get => Get<bool>(); set => Set(value); }

        public int PostDisconnectTaskMode { get => Get<int>(); set => Set(value); }

        public Guid PostDisconnectTaskId { get => Get<Guid>(); set => Set(value); }

        public string PostDisconnectTaskName { get => Get<string>(); set => Set(value); }

        public bool KeySequenceFromParent { get => Get<bool>(); set => Set(value); }

        public bool KeySequenceEnabled { get => Get<bool>(); set => Set(value); }

        public int KeySequenceMode { get => Get<int>(); set => Set(value); }

        public Guid KeySequenceId { get => Get<Guid>(); set => Set(value); }

        public string KeySequenceName { get => Get<string>(); set => Set(value); }

        public string KeySequence { get => Get<string>(); set => Set(value); }

        public bool SecureGatewayFromParent { get => Get<bool>(); set => Set(value); }

        public int SecureGatewayUsageMode { get => SecureGatewayFromParent && Parent != null ? Parent.SecureGatewayUsageMode : Get<int>(); set => Set(value); }

        public Guid SecureGatewayID { get => SecureGatewayFromParent && Parent != null ? Parent.SecureGatewayID : Get<Guid>(); set => Set(value); }

        public bool ManagementEndpointFromParent { get => Get<bool>(); set => Set(value); }

        public Guid ManagementEndpointID { get => ManagementEndpointFromParent && Parent != null ? Parent.ManagementEndpointID : Get<Guid>(); set => Set(value); }

        public bool RDSGatewayFromParent { get => Get<bool>(); set => Set(value); }

        public int RDSGatewayUsageMode { get => RDSGatewayFromParent && Parent != null ? Parent.RDSGatewayUsageMode : Get<int>(); set => Set(value); }

        public Guid RDSGatewayID { get => RDSGatewayFromParent && Parent != null ? Parent.RDSGatewayID : Get<Guid>(); set => Set(value); }

        public bool HasManagementEndpoint => ManagementEndpointID != Guid.Empty && Store?.GetObjectByID(ManagementEndpointID) is RoyalManagementEndpoint;

        public override CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            CredentialInfo result = ResolveCredential(CredentialFromParent ? 1 : CredentialMode, CredentialId, CredentialName, CredentialUsername, CredentialPassword);
            if (result == null || CredentialFromParent || CredentialMode != 2)
                return result;
            return new CredentialInfo(CredentialUsername, CredentialPassword, CredentialKeyMode == 0 ? CredentialKeyFile : null, CredentialKeyMode == 1 ? CredentialKeyContent : null, CredentialPassphrase, Guid.Empty, false);
        }

        public override async Task<CredentialInfo> GetEffectiveCredential(bool promptIfMissing, string context, bool resolveDynamic)
        {
            RoyalObject source = this;
            while ((source.CredentialFromParent || source.CredentialMode == 1) && source.Parent != null)
                source = source.Parent;
            if (resolveDynamic && source.GetCredentialObject(source.CredentialMode, source.CredentialId, source.CredentialName) is RoyalDynamicCredential dynamicCredential)
                return await Resolver.Resolve<DynamicFolderScriptRunner>().ExecuteCredentialScriptAsync(dynamicCredential, this);
            return GetEffectiveCredential(promptIfMissing, context);
        }

        protected CredentialInfo ResolveCredential(int mode, Guid id, string name, string userName, string password)
        {
            switch (mode)
            {
                case 1:
                    return Parent?.GetEffectiveCredential();
                case 2:
                    return new CredentialInfo(userName, password);
                case 3:
                case 4:
                    RoyalCredential credential = GetCredentialObject(mode, id, name);
                    return credential != null ? new CredentialInfo(credential) : new CredentialInfo(id, false) { FailedToResolve = true };
                default:
                    return null;
            }
        }

        RoyalCredential GetCredentialObject(int mode, Guid id, string name)
        {
            if (mode == 3)
                return Store?.GetObjectByID(id) as RoyalCredential;
            if (mode == 4 && !string.IsNullOrEmpty(name))
                return Store?.GetObjectsByName(name).OfType<RoyalCredential>().FirstOrDefault();
            return null;
        }
    }
}
