using System.IO;
using System.Linq;

namespace TaltaBex
{
    public class DallaRex : RoyalFolder
    {
        internal static readonly IRoyalSecurityInterface DefaultSecurityInterface = new RoyalSecurityInterfaceLegacy();
        static readonly IRoyalSecurityInterface CurrentSecurityInterface = new RoyalSecurityInterface();

        RoyalStore store;
        int encryptionMode;
        IRoyalSecurityInterface previousSecurityInterface;

        internal DallaRex(RoyalStore store)
        {
            this.store = store;
        }

        public override RoyalStore Store => store;

        public bool IsApplicationDocument => store?.ApplicationDocument == this;

        public string FileName { get; set; }

        public bool IsExpanded { get; set; }

        public bool IsDynamic { get; set; }

        public bool IsSavedToDisk { get; private set; }

        public bool IsWriteProtected => IsDynamic || (!string.IsNullOrEmpty(FileName) && File.Exists(FileName) && new FileInfo(FileName).IsReadOnly);

        public RoyalSaveOption SaveOption { get; set; }

        public string Password { get; set; }

        public string PasswordOld { get; set; }

        public string PasswordHash { get => Get(string.Empty); set => Set(value); }

        public bool PasswordAllowedForReuse { get; set; }

        public string LockdownPassword { get; set; }

        public string LockdownPasswordHash { get => Get(string.Empty); set => Set(value); }

        public string LockdownFeatures { get => Get(string.Empty); set => Set(value); }

        public IRoyalSecurityInterface SecurityInterface => encryptionMode == 1 ? CurrentSecurityInterface : DefaultSecurityInterface;

        internal System.Func<string, bool> OpenSecureContainer { get; set; }

        public static bool TestFilePassword(DallaRex document)
        {
            return (!string.IsNullOrEmpty(document.PasswordHash) || document.OpenSecureContainer != null) && !document.VerifyPassword(document.Password);
        }

        public void ChangeEncryptionMode(int mode)
        {
            if (mode == encryptionMode)
                return;
            if (previousSecurityInterface == null)
                previousSecurityInterface = SecurityInterface;
            encryptionMode = mode;
        }

        public void ReEncryptPasswords()
        {
            IRoyalSecurityInterface oldSecurityInterface = previousSecurityInterface ?? SecurityInterface;
            foreach (RoyalBase royalObject in GetChildren(true).Prepend(this))
                royalObject.ReEncrypt(oldSecurityInterface, PasswordOld, SecurityInterface, Password);
            previousSecurityInterface = null;
            PasswordOld = Password;
            PasswordHash = string.IsNullOrEmpty(Password) ? string.Empty : SecurityInterface.GetPasswordHash(Password);
        }

        public void UpdateSavedToDiskStatus()
        {
            IsSavedToDisk = !string.IsNullOrEmpty(FileName) && File.Exists(FileName);
        }

        public bool VerifyPassword(string password)
        {
            if (OpenSecureContainer != null)
                return OpenSecureContainer(password);
            return SecurityInterface.VerifyPassword(this, password);
        }

        internal string GetFirstEncryptedValue()
        {
            return GetChildren(true).Prepend(this).SelectMany(o => o.GetEncryptedValues()).FirstOrDefault();
        }

        public bool IsLockdownConfigured()
        {
            return !string.IsNullOrEmpty(LockdownPasswordHash);
        }

        public bool IsCurrentlyLockedDown()
        {
            return IsLockdownConfigured() && !SecurityInterface.VerifyPassword(LockdownPasswordHash, LockdownPassword);
        }

        public bool IsFeatureLockdownConfigured(string feature)
        {
            return IsLockdownConfigured() && LockdownFeatures.Split(';').Contains(feature);
        }
    }
}
