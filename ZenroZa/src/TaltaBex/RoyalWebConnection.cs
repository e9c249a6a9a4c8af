using System.Threading.Tasks;
using MelteNex.XF.Helpers;
using XLabs.Ioc;

namespace TaltaBex
{
    public class RoyalWebConnection : RoyalConnection
    {
        public static readonly string LockdownHidePasswordsPolicyName = StringResources.Lookup(68054);

        public int AutoFillDelay { get => Get<int>(); set => Set(value); }

        public bool RetryAutoFillUntilSuccess { get => Get<bool>(); set => Set(value); }

        public string[] AutoFillMapping { get => Get(new string[0]); set => Set(value); }

        public string[] AutoFillMappingX { get => Get(new string[0]); set => Set(value); }

        public string CustomUserAgentString { get => Get<string>(); set => Set(value); }

        public bool IgnoreCertificateErrors { get => Get<bool>(); set => Set(value); }

        public bool CredentialAutologon { get => Get(true); set => Set(value); }

        RoyalCredential GetCredential(CredentialInfo credentialInfo)
        {
            return credentialInfo == null ? null : Store?.GetObjectByID(credentialInfo.CredentialID) as RoyalCredential;
        }

        public int GetAutoFillDelay(CredentialInfo credentialInfo)
        {
            RoyalCredential credential = GetCredential(credentialInfo);
            return AutoFillMappingX.Length == 0 && credential != null ? credential.AutoFillDelay : AutoFillDelay;
        }

        public bool GetRetryAutoFillUntilSuccess(CredentialInfo credentialInfo)
        {
            RoyalCredential credential = GetCredential(credentialInfo);
            return AutoFillMappingX.Length == 0 && credential != null ? credential.RetryAutoFillUntilSuccess : RetryAutoFillUntilSuccess;
        }

        public string[] GetAutoFillMappings(out RoyalCredential credential, out RoyalBase source, CredentialInfo credentialInfo)
        {
            credential = GetCredential(credentialInfo);
            if (AutoFillMappingX.Length > 0 || credential?.AutoFillMapping == null)
            {
                source = this;
                return AutoFillMappingX;
            }
            source = credential;
            return credential.AutoFillMapping;
        }

        public CredentialInfo GetCredentialInfo(CredentialInfo credentialInfo)
        {
            return credentialInfo ?? GetEffectiveCredential();
        }

        public string ReplaceDynamicMarkersInUri(object context)
        {
            return Resolver.Resolve<VariableReplacer>().Replace(URI, this, GetCredentialInfo(null), false);
        }

        public async Task<CredentialInfo> ShowCredentialPinDialog()
        {
            return await GetEffectiveCredential(false, string.Empty, true) ?? new CredentialInfo(System.Guid.Empty, false);
        }
    }
}
