namespace TaltaBex
{
    public class RoyalTask : RoyalBase
    {
        public bool NoConfirmationRequired { get => Get<bool>(); set => Set(value); }

        public bool ShowInFavoriteTasks { get => Get<bool>(); set => Set(value); }

        public int CredentialMode { get => Get<int>(); set => Set(value); }

        public System.Guid CredentialId { get => Get<System.Guid>(); set => Set(value); }

        public string CredentialName { get => Get<string>(); set => Set(value); }

        public string CredentialUsername { get => Get<string>(); set => Set(value); }

        public string CredentialPassword { get => GetEncrypted(); set => SetEncrypted(value); }

        public string CredentialPassword_AlreadyEncrypted { get => Get<string>(null, nameof(CredentialPassword)); set => Set(value, nameof(CredentialPassword)); }
    }

    public class RoyalCommandTask : RoyalTask
    {
        public string CommandLine { get => Get<string>(); set => Set(value); }

        public string Arguments { get => Get<string>(); set => Set(value); }

        public string WorkingDirectory { get => Get<string>(); set => Set(value); }

        public string CommandLineOSX { get => Get<string>(); set => Set(value); }

        public string ArgumentsOSX { get => Get<string>(); set => Set(value); }

        public string WorkingDirectoryOSX { get => Get<string>(); set => Set(value); }
    }

    public class RoyalKeySequenceTask : RoyalTask
    {
        public string KeySequence { get => Get<string>(); set => Set(value); }
    }
}
