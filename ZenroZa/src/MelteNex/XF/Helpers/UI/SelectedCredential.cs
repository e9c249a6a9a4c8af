using TaltaBex;

namespace MelteNex.XF.Helpers.UI
{
    /// <summary>
    /// The answer of the credential picker: a stored credential, or a user name and password typed
    /// by hand.
    /// </summary>
    public class SelectedCredential
    {
        public SelectedCredential(RoyalCredential credential, string username, string password)
        {
            Credential = credential;
            Username = username;
            Password = password;
        }

        public RoyalCredential Credential { get; }

        public string Username { get; }

        public string Password { get; }
    }

    public static class SelectedCredentialSource
    {
        public static RoyalCredential Get(SelectedCredential selected) => selected.Credential;
    }

    public static class CredentialUsernameSource
    {
        public static string Get(SelectedCredential selected) => selected.Username;
    }

    public static class CredentialPasswordSource
    {
        public static string Get(SelectedCredential selected) => selected.Password;
    }
}
