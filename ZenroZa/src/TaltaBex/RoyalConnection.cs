using System;
using System.Threading.Tasks;

namespace TaltaBex
{
    public class RoyalConnection : RoyalObject
    {
        public string URI { get => Get<string>(); set => Set(value); }

        public int DisplayMode { get => Get<int>(); set => Set(value); }

        public bool IsConnectionTemplate { get => Get<bool>(); set => Set(value); }

        public ProxyModes ProxyMode { get => Get<ProxyModes>(); set => Set(value); }

        public string EffectiveUsername => GetEffectiveCredential()?.Username;

        public string EffectivePassword => GetEffectiveCredential()?.Password;

        public Guid CredentialID => GetEffectiveCredential()?.CredentialID ?? Guid.Empty;

        public Task<CredentialInfo> GetMostSpecificCredentials()
        {
            return GetEffectiveCredential(false, string.Empty, true);
        }
    }
}
