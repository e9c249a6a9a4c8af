namespace QuasaVan
{
    public class QuasaVanDynamicCredential
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public string PrivateKeyPath { get; set; }

        public string PrivateKeyContent { get; set; }

        public string Passphrase { get; set; }
    }
}
