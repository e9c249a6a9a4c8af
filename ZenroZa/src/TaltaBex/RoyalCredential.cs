namespace TaltaBex
{
    public class RoyalCredential : RoyalBase
    {
        public const string AutoFillInputType_Value = "VALUE";
        public const string AutoFillInputType_Button = "BUTTON";

        public string UserName { get => Get<string>(); set => Set(value); }

        public string Password { get => GetEncrypted(); set => SetEncrypted(value); }

        public string Password_AlreadyEncrypted { get => Get<string>(null, nameof(Password)); set => Set(value, nameof(Password)); }

        public int PrivateKeyMode { get => Get<int>(); set => Set(value); }

        public byte[] PrivateKeyContent { get => Get<byte[]>(); set => Set(value); }

        public string PrivateKeyPath { get => Get<string>(); set => Set(value); }

        public string Passphrase { get => GetEncrypted(); set => SetEncrypted(value); }

        public string Passphrase_AlreadyEncrypted { get => Get<string>(null, nameof(Passphrase)); set => Set(value, nameof(Passphrase)); }

        public string URL { get => Get<string>(); set => Set(value); }

        public int AutoFillDelay { get => Get<int>(); set => Set(value); }

        public bool RetryAutoFillUntilSuccess { get => Get<bool>(); set => Set(value); }

        public string[] AutoFillMapping { get => Get<string[]>(); set => Set(value); }

        public string EffectiveUsername => UserName;

        public string EffectivePassword => Password;

        public string EffectivePassphrase => Passphrase;

        public byte[] EffectiveKeyContent => PrivateKeyMode == 1 ? PrivateKeyContent : null;

        public string EffectiveKeyFile => PrivateKeyMode == 0 ? PrivateKeyPath : null;

        public override CredentialInfo GetEffectiveCredential(bool promptIfMissing = false, string context = "")
        {
            return new CredentialInfo(this);
        }
    }

    public class RoyalDynamicCredential : RoyalCredential
    {
        public RoyalDynamicFolder GetContainingDynamicFolder()
        {
            RoyalBase current = Parent;
            while (current != null && !(current is RoyalDynamicFolder))
                current = current.Parent;
            return (RoyalDynamicFolder)current;
        }
    }
}
