namespace TaltaBex
{
    public abstract class RoyalSecurityInterfaceBase : IRoyalSecurityInterface
    {
        public abstract string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string GetPasswordHash(string password, string hash = "");

        public abstract bool VerifyPassword(DallaRex document, string password);

        public virtual bool VerifyPassword(string documentPasswordHash, string password)
        {
            return documentPasswordHash == GetPasswordHash(password, documentPasswordHash);
        }

        public virtual byte[] GetSecureContainerContent(SecureContainerConfiguration config)
        {
            return null;
        }

        public virtual SecureContainerConfiguration GetSecureContainerFromRawData(byte[] content, string password)
        {
            return null;
        }

        protected string GetFirstEncryptedValue(DallaRex document)
        {
            return document.GetFirstEncryptedValue();
        }

        protected bool TryDecrypt(string encryptedValue, string password)
        {
            if (string.IsNullOrEmpty(encryptedValue))
                return true;
            try
            {
                Decrypt(encryptedValue, false, password);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
