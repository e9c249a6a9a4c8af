/*
 * Holds the configuration for one SSH tunnel as a mutable bag of values: identity Guids, gateway
 * login and host-key data, the final target and local endpoint, and connection options. Every
 * property is a direct get/set over its field with no validation, range check or change
 * notification. Code that consumes an instance must check ports, timeouts and credential
 * combinations itself.
 */
using System;
using System.Linq;

namespace CytaTro.SSHTunneling
{
    public class SSHTunnelSettings
    {
        /// <summary>
        /// Each new instance gets a fresh random ID, but the public setter can replace it, so IDs
        /// stay unique only if callers keep them so.
        /// </summary>
        private Guid _iD = Guid.NewGuid();
        /// <summary>
        /// ConnectionID and SecureGatewayID stay Guid.Empty until assigned.
        /// </summary>
        private Guid _ConnectionID;
        private Guid _SecureGateway;
        private int _dependentTunnelPort;
        private string _Name;

        #region SSH Server Gateway

        /// <summary>
        /// Nothing here decides whether the password, the key file or the key bytes is used for
        /// login.
        /// </summary>
        private string _sshUsername;
        private string _sshPassword;
        private string _sshPrivateKeyPath;
        /// <summary>
        /// Key material may be given as a path or as raw bytes, and both can be set at once. The
        /// array is stored by reference, so later changes to the caller's array show through here.
        /// </summary>
        private Byte[] _sshPrivateKeyData;
        private string _sshPrivateKeyPassphrase;

        private string _sshGatewayHost;
        /// <summary>
        /// Defaults to 0 like the other int fields here, and 0 is not a usable TCP port, so callers
        /// must set it.
        /// </summary>
        private int _sshGatewayPort;

        private string _sshGatewayCachedFingerprint;
        /// <summary>
        /// The known_hosts fingerprint and its algorithm are two separate strings; nothing here
        /// keeps them in step or compares them with the cached fingerprint.
        /// </summary>
        private string _sshGatewayFingerprintFromKnownHosts;
        private string _sshGatewayFingerprintFromKnownHostsAlgorithm;

        /// <summary>
        /// The only numeric field with a non-zero default: 30 seconds. Zero or negative values are
        /// accepted as given.
        /// </summary>
        private int _sshTimeoutInSeconds = 30;

        # endregion

        #region Forwarding

        private string _tunnelFinalTargetHostname;
        private int _tunnelFinalTargetPort;

        #endregion

        /// <summary>
        /// LocalHost stays null and LocalPort 0 until set.
        /// </summary>
        string _tunnelLocalHostname;
        int _tunnelLocalPort;

        bool _SSHCompression;
        string _SSHSoftware;

        #region RoyalTS SSH Tunneling

        bool _startLocalTunnelListener;
        bool _sshPreferKeyboardInteractiveOverPasswordAuthentication;

        public Guid ID
        {
            get { return this._iD; }
            set { this._iD = value; }
        }

        public Guid ConnectionID
        {
            get { return _ConnectionID; }
            set { _ConnectionID = value; }
        }

        public Guid SecureGatewayID
        {
            get { return _SecureGateway; }
            set { _SecureGateway = value; }
        }

        /// <summary>
        /// This value is != 0 if the
        /// current tunnel belongs to a dependent tunnel
        /// </summary>
        public int DependentTunnelPort
        {
            get { return _dependentTunnelPort; }
            set { _dependentTunnelPort = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        #region SSH Server Gateway

        public string Username
        {
            get { return _sshUsername; }
            set { _sshUsername = value; }
        }

        public string Password
        {
            get { return _sshPassword; }
            set { _sshPassword = value; }
        }

        public string PrivateKeyPath
        {
            get { return _sshPrivateKeyPath; }
            set { _sshPrivateKeyPath = value; }
        }

        public Byte[] PrivateKeyData
        {
            get { return _sshPrivateKeyData; }
            set { _sshPrivateKeyData = value; }
        }

        public string PrivateKeyPassphrase
        {
            get { return _sshPrivateKeyPassphrase; }
            set { _sshPrivateKeyPassphrase = value; }
        }

        public string GatewayHost
        {
            get { return _sshGatewayHost; }
            set { _sshGatewayHost = value; }
        }

        public int GatewayPort
        {
            get { return _sshGatewayPort; }
            set { _sshGatewayPort = value; }
        }

        /// <summary>
        /// Fingerprint of the recently successfully verified SSH server.
        /// </summary>
        /// <remarks>
        /// Fingerprint is reported by SSH subsystem.
        /// </remarks>
        public string GatewayCachedFingerprint
        {
            get { return _sshGatewayCachedFingerprint; }
            set { _sshGatewayCachedFingerprint = value; }
        }


        /// <summary>
        /// Fingerprint from known_hosts (OpenSSH)
        /// </summary>
        public string GatewayFingerprintFromKnownHosts
        {
            get { return this._sshGatewayFingerprintFromKnownHosts; }
            set { this._sshGatewayFingerprintFromKnownHosts = value; }
        }

        /// <summary>
        /// Algorithm of the fingerprint from known_hosts (OpenSSH)
        /// </summary>
        public string GatewayFingerprintFromKnownHostsAlgorithm
        {
            get { return this._sshGatewayFingerprintFromKnownHostsAlgorithm; }
            set { this._sshGatewayFingerprintFromKnownHostsAlgorithm = value; }
        }

        public string TargetHost
        {
            get { return _tunnelFinalTargetHostname; }
            set { _tunnelFinalTargetHostname = value; }
        }

        public int TargetPort
        {
            get { return _tunnelFinalTargetPort; }
            set { _tunnelFinalTargetPort = value; }
        }

        #endregion

        public string LocalHost
        {
            get { return _tunnelLocalHostname; }
            set { _tunnelLocalHostname = value; }
        }

        public int LocalPort
        {
            get { return _tunnelLocalPort; }
            set { _tunnelLocalPort = value; }
        }

        public bool SSHCompression
        {
            get { return _SSHCompression; }
            set { _SSHCompression = value; }
        }

        public int SSHTimeoutInSeconds
        {
            get { return this._sshTimeoutInSeconds; }
            set { this._sshTimeoutInSeconds = value; }
        }

        public string SSHSoftwareName
        {
            get { return _SSHSoftware; }
            set { _SSHSoftware = value; }
        }

        /// <summary>
        /// Backed by _startLocalTunnelListener, so the field name and the property name differ when
        /// searching for uses.
        /// </summary>
        public bool StartSocksServer
        {
            get { return _startLocalTunnelListener; }
            set { _startLocalTunnelListener = value; }
        }

        public bool SSHPreferKeyboardInteractiveOverPasswordAuthentication
        {
            get { return this._sshPreferKeyboardInteractiveOverPasswordAuthentication; }
            set { this._sshPreferKeyboardInteractiveOverPasswordAuthentication = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool EnableDebugLoggingDuringConnect { get; set; }

        /// <summary>
        /// Algorithm lists are kept as raw strings with no parsing or validation here; null means
        /// none was set.
        /// </summary>
        public string KeyExchangeAlgorithms { get; set; }

        public string HostKeyAlgorithms { get; set; }

        #endregion
    }
}
