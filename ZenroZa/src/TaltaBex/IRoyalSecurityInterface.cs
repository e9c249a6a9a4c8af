namespace TaltaBex
{
    public interface IRoyalSecurityInterface
    {
        string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        string GetPasswordHash(string password, string hash = "");

        bool VerifyPassword(DallaRex document, string password);

        bool VerifyPassword(string documentPasswordHash, string password);

        byte[] GetSecureContainerContent(SecureContainerConfiguration config);

        SecureContainerConfiguration GetSecureContainerFromRawData(byte[] content, string password);
    }
}
