using System;

namespace CytaTro.SSHTunneling
{
    /// <summary>
    /// Raised so a handler can decide on the server's host key; the decision comes back through
    /// Accept.
    /// </summary>
    public class SSHTunnelFingerprintCheckEventArgs : EventArgs
    {
        private string m_GatewayHost;
        private string m_SignatureHashAlgorithmName;
        private string m_KeyAlgorithmID;
        private string m_KeyAlgorithmName;
        private int m_KeySize;
        private string m_Fingerprint;
        private string m_Base64EncodedRawFingerprint;
        /// <summary>
        /// Defaults to false, so the key stays unaccepted unless a handler sets Accept to true.
        /// </summary>
        private bool m_Accept;

        /// <summary>
        /// Gets the host name or IP address of the SSH server.
        /// </summary>
        public string GatewayHost
        {
            get { return this.m_GatewayHost; }
            private set { this.m_GatewayHost = value; }
        }

        /// <summary>
        /// Gets short name of the hash algorithm used by the signature.
        /// </summary>
        public string SignatureHashAlgorithmName
        {
            get { return this.m_SignatureHashAlgorithmName; }
            private set { this.m_SignatureHashAlgorithmName = value; }
        }

        /// <summary>
        /// Gets the key type identifier.
        /// </summary>
        public string KeyAlgorithmID
        {
            get { return this.m_KeyAlgorithmID; }
            private set { this.m_KeyAlgorithmID = value; }
        }

        /// <summary>
        /// Gets the full name of the key algorithm.
        /// </summary>
        public string KeyAlgorithmName
        {
            get { return this.m_KeyAlgorithmName; }
            private set { this.m_KeyAlgorithmName = value; }
        }

        /// <summary>
        /// Gets the size of the key, in bits.
        /// </summary>
        public int KeySize
        {
            get { return this.m_KeySize; }
            private set { this.m_KeySize = value; }
        }

        /// <summary>
        /// Gets the fingerprint of the server's public key.
        /// </summary>
        public string Fingerprint
        {
            get { return this.m_Fingerprint; }
            private set { this.m_Fingerprint = value; }
        }

        /// <summary>
        /// Gets the base-64-encoded raw fingerprint.
        /// </summary>
        public string Base64EncodedRawFingerprint
        {
            get { return this.m_Base64EncodedRawFingerprint; }
            private set { this.m_Base64EncodedRawFingerprint = value; }
        }

        /// <summary>
        /// Gets or sets if the fingerprint should be accepted or rejected.
        /// </summary>
        public bool Accept
        {
            get { return this.m_Accept; }
            set { this.m_Accept = value; }
        }

        internal SSHTunnelFingerprintCheckEventArgs(
            string gatewayHost,
            string fingerprint,
            string base64EncodedRawFingerprint,
            string signatureHashAlgorithmName,
            string keyAlgrorithmID,
            string keyAlgorithmName,
            int keySize)
        {
            // Null strings become empty so handlers can read every text property without null
            // checks. KeySize is taken as passed, zero included.
            if (gatewayHost == null) gatewayHost = string.Empty;
            if (signatureHashAlgorithmName == null) signatureHashAlgorithmName = string.Empty;
            if (keyAlgrorithmID == null) keyAlgrorithmID = string.Empty;
            if (keyAlgorithmName == null) keyAlgorithmName = string.Empty;
            if (fingerprint == null) fingerprint = string.Empty;
            if (base64EncodedRawFingerprint == null) base64EncodedRawFingerprint = string.Empty;

            this.GatewayHost = gatewayHost;
            this.SignatureHashAlgorithmName = signatureHashAlgorithmName;
            this.KeyAlgorithmID = keyAlgrorithmID;
            this.KeyAlgorithmName = keyAlgorithmName;
            this.KeySize = keySize;
            this.Fingerprint = fingerprint;
            this.Base64EncodedRawFingerprint = base64EncodedRawFingerprint;
        }

        /// <summary>
        /// Returns a String that represents the current SSHTunnelFingerprintCheckEventArgs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("SSH-2.0 {0} key, {1} bits, {2} fingerprint '{3}'", this.KeySize, this.SignatureHashAlgorithmName, this.Fingerprint, this.KeyAlgorithmName);
        }
    }

    /// <summary>
    /// Raised for an authentication procedure initiated by the server; handlers fill each item's
    /// Response, or set Cancel or Ignore.
    /// </summary>
    public class SSHTunnelAuthenticationRequestEventArgs : EventArgs
    {
        private string m_Name;
        private string m_Instructions;
        private SSHTunnelAuthenticationRequestItem[] m_Items;
        /// <summary>
        /// Cancel and Ignore both start false and are changed only through their public setters.
        /// </summary>
        private bool m_Cancel;
        private bool m_Ignore;

        /// <summary>
        /// Gets the name of the authentication procedure.
        /// Can be empty.
        /// </summary>
        public string Name
        {
            get { return this.m_Name; }
            private set { this.m_Name = value; }
        }

        /// <summary>
        /// Gets instructions to display to the user.
        /// Can be empty.
        /// </summary>
        public string Instructions
        {
            get { return this.m_Instructions; }
            private set { this.m_Instructions = value; }
        }

        /// <summary>
        /// Gets requests for individual items of data (such as a user name, password or a challenge/response).
        /// </summary>
        public SSHTunnelAuthenticationRequestItem[] Items
        {
            get { return this.m_Items; }
            private set { this.m_Items = value; }
        }

        /// <summary>
        /// Allows to cancel authentication procedure initiated by the server.
        /// </summary>
        public bool Cancel
        {
            get { return this.m_Cancel; }
            set { this.m_Cancel = value; }
        }

        /// <summary>
        /// If true, authentication procedure will be ignored.
        /// </summary>
        public bool Ignore
        {
            get { return this.m_Ignore; }
            set { this.m_Ignore = value; }
        }

        internal SSHTunnelAuthenticationRequestEventArgs(
            string name,
            string instructions,
            SSHTunnelAuthenticationRequestItem[] items)
        {
            if (name == null) name = string.Empty;
            if (instructions == null) instructions = string.Empty;
            // A null item list becomes an empty array, so handlers can loop over Items without a
            // null check; a request with zero items is still raised as a valid event.
            if (items == null) items = new SSHTunnelAuthenticationRequestItem[0];

            this.Name = name;
            this.Instructions = instructions;
            this.Items = items;
        }
    }

    /// <summary>
    /// Defines a request for a string used by an authentication procedure.
    /// </summary>
    public class SSHTunnelAuthenticationRequestItem
    {
        private bool m_IsSecret;
        private string m_Prompt;
        /// <summary>
        /// Response stays null until a handler assigns it; only Prompt gets an empty default.
        /// </summary>
        private string m_Response;

        /// <summary>
        /// Gets if the response being requested is secret or not.
        /// </summary>
        public bool IsSecret
        {
            get { return this.m_IsSecret; }
            private set { this.m_IsSecret = value; }
        }

        /// <summary>
        /// Gets the prompt to display to the user.
        /// </summary>
        public string Prompt
        {
            get { return this.m_Prompt; }
            private set { this.m_Prompt = value; }
        }

        /// <summary>
        /// Gets or sets the response to the request.
        /// </summary>
        public string Response
        {
            get { return this.m_Response; }
            set { this.m_Response = value; }
        }

        internal SSHTunnelAuthenticationRequestItem(
            bool isSecret,
            string prompt)
        {
            if (prompt == null) prompt = string.Empty;

            this.IsSecret = isSecret;
            this.Prompt = prompt;
        }
    }

    public class SSHTunnelBannerEventArgs : EventArgs
    {
        private string m_Message;

        /// <summary>
        /// Gets the banner message.
        /// </summary>
        public string Message
        {
            get { return this.m_Message; }
            private set { this.m_Message = value; }
        }

        internal SSHTunnelBannerEventArgs(string message)
        {
            // A null banner becomes empty text, so handlers can show Message directly.
            if (message == null) message = string.Empty;
            this.Message = message;
        }

    }

    public class SSHTunnelOpenEventArgs : EventArgs
    {
        private System.Exception m_Error;

        /// <summary>
        /// Gets an <see cref="Exception"/> representing a failure when opening the tunnel.
        /// </summary>
        public System.Exception Error
        {
            get { return this.m_Error; }
            private set { this.m_Error = value; }
        }

        /// <summary>
        /// Stored as passed with no empty default, unlike the string arguments elsewhere, so Error
        /// may be null.
        /// </summary>
        internal SSHTunnelOpenEventArgs(System.Exception error)
        {
            this.Error = error;
        }
    }

    public class SSHTunnelCloseEventArgs : EventArgs
    {
        private System.Exception m_Error;

        /// <summary>
        /// Gets an <see cref="Exception"/> associated with the closing of the tunnel.
        /// </summary>
        public System.Exception Error
        {
            get { return this.m_Error; }
            private set { this.m_Error = value; }
        }

        /// <summary>
        /// Stored as passed; Error may be null.
        /// </summary>
        internal SSHTunnelCloseEventArgs(System.Exception error)
        {
            this.Error = error;
        }
    }

    public class SSHTunnelConnectionLostEventArgs : EventArgs
    {
        private System.Exception m_Error;

        /// <summary>
        /// Gets an Exception associated with the connection failure.
        /// </summary>
        public System.Exception Error
        {
            get { return this.m_Error; }
            private set { this.m_Error = value; }
        }

        internal SSHTunnelConnectionLostEventArgs(System.Exception error)
        {
            // Stored as passed; Error may be null.
            this.Error = error;
        }
    }

    /// <summary>
    /// The setter is public so a handler can supply a different key file path in place of the one
    /// passed in.
    /// </summary>
    public class SSHTunnelResolvePrivateKeyFileEventArgs : EventArgs
    {
        private string m_PrivateKeyFilePath;

        /// <summary>
        /// Gets the path to a private key file name.
        /// </summary>
        public string PrivateKeyFilePath
        {
            get { return this.m_PrivateKeyFilePath; }
            set { this.m_PrivateKeyFilePath = value; }
        }

        internal SSHTunnelResolvePrivateKeyFileEventArgs(string privateKeyFilePath)
        {
            // Null is not replaced here, so PrivateKeyFilePath may start out null.
            this.PrivateKeyFilePath = privateKeyFilePath;
        }
    }

    /// <summary>
    /// GatewayHost is writable so a handler can replace the value it was given with a different
    /// one.
    /// </summary>
    public class SSHTunnelParseGatewayHostEventArgs : EventArgs
    {
        private string m_GatewayHost;

        /// <summary>
        /// Gets the host name of an SSH gateway host or a connection string containing the host name and other parameters.
        /// </summary>
        public string GatewayHost
        {
            get { return this.m_GatewayHost; }
            set { this.m_GatewayHost = value; }
        }

        internal SSHTunnelParseGatewayHostEventArgs(string gatewayHost)
        {
            this.GatewayHost = gatewayHost;
        }
    }

    /// <summary>
    /// Only host and port are filled in at construction; both fingerprint properties stay null
    /// until a handler sets them.
    /// </summary>
    public class SSHTunnelKnownHostsFingerprintEventArgs : EventArgs
    {
        private string m_GatewayHost;
        private int m_GatewayPort;
        private string m_GatewayFingerprintFromKnownHosts;
        private string m_GatewayFingerprintFromKnownHostsAlgorithm;

        /// <summary>
        /// Gets the host name of the SSH host for which the fingerprint is being requested.
        /// </summary>
        public string GatewayHost
        {
            get { return this.m_GatewayHost; }
            set { this.m_GatewayHost = value; }
        }

        /// <summary>
        /// Gets the port number of the SSH host for which the fingerprint is being requested.
        /// </summary>
        public int GatewayPort
        {
            get { return this.m_GatewayPort; }
            set { this.m_GatewayPort = value; }
        }

        /// <summary>
        /// Gets or sets the fingerprint to use in the verification of the host key received from the SSH host.
        /// </summary>
        public string GatewayFingerprintFromKnownHosts
        {
            get { return this.m_GatewayFingerprintFromKnownHosts; }
            set { this.m_GatewayFingerprintFromKnownHosts = value; }
        }

        /// <summary>
        /// Gets or sets the fingerprint type to use in the verification of the host key received from the SSH host.
        /// </summary>
        public string GatewayFingerprintFromKnownHostsAlgorithm
        {
            get { return this.m_GatewayFingerprintFromKnownHostsAlgorithm; }
            set { this.m_GatewayFingerprintFromKnownHostsAlgorithm = value; }
        }

        /// <summary>
        /// Host is stored as given, null included; port is not range-checked.
        /// </summary>
        internal SSHTunnelKnownHostsFingerprintEventArgs(string gatewayHost, int gatewayPort)
        {
            this.GatewayHost = gatewayHost;
            this.GatewayPort = gatewayPort;
        }
    }

    /// <summary>
    /// LogMessage is writable, so a handler can change the text before it is used further.
    /// </summary>
    public class SSHTunnelLogEventArgs : EventArgs
    {
        private string m_LogMessage;

        /// <summary>
        /// Gets or sets the message to be logged.
        /// </summary>
        public string LogMessage
        {
            get { return this.m_LogMessage; }
            set { this.m_LogMessage = value; }
        }

        internal SSHTunnelLogEventArgs(string message)
        {
            // Stored as passed, null included.
            this.LogMessage = message;
        }
    }
}
