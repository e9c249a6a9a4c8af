using System;
using System.Threading.Tasks;

namespace TaltaBex
{
    public class RoyalDynamicFolder : RoyalFolder
    {
        public bool IsLoading { get; set; }

        public string ScriptInterpreter { get => Get(string.Empty); set => Set(value); }

        public string ScriptContent { get => Get<string>(); set => Set(value); }

        public string DynamicCredentialScriptInterpreter { get => Get(string.Empty); set => Set(value); }

        public string DynamicCredentialScriptContent { get => Get<string>(); set => Set(value); }

        public void ClearDynamicFolder()
        {
            Clear();
        }

        public override async Task<CredentialInfo> GetEffectiveCredential(bool promptIfMissing, string context, bool resolveDynamic)
        {
            return await base.GetEffectiveCredential(promptIfMissing, context, resolveDynamic) ?? new CredentialInfo(Guid.Empty, false);
        }
    }
}
