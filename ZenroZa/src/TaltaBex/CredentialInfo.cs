using System;

namespace TaltaBex
{
    public class CredentialInfo
    {
        public CredentialInfo(string userName, string password, string privateKeyPath, byte[] privateKeyContent, string passphrase, Guid credentialId, bool canceled)
        {
            Username = userName;
            Password = password;
            PrivateKeyPath = privateKeyPath;
            PrivateKeyContent = privateKeyContent;
            Passphrase = passphrase;
            CredentialID = credentialId;
            Canceled = canceled;
        }

        public CredentialInfo(Guid credentialId, bool canceled, Exception error = null)
        {
            CredentialID = credentialId;
            Canceled = canceled;
            Error = error;
            FailedToResolve = error != null;
        }

        public CredentialInfo(RoyalCredential credential)
            : this(credential.UserName, credential.Password, credential.PrivateKeyPath, credential.PrivateKeyContent, credential.Passphrase, credential.ID, false)
        {
        }

        public CredentialInfo(string userName, string password)
            : this(userName, password, null, null, null, Guid.Empty, false)
        {
        }

        public string Username { get; }

        public string Password { get; }

        public string PrivateKeyPath { get; }

        public byte[] PrivateKeyContent { get; }

        public string Passphrase { get; }

        public Guid CredentialID { get; }

        public bool Canceled { get; }

        public Exception Error { get; }

        public bool FailedToResolve { get; internal set; }
    }
}
