/*
 * Opens an SSH session to a gateway with the Rebex Ssh client and forwards a local endpoint
 * through it, either as a SOCKS server or as a fixed tunnel to one target host. OpenAsync and
 * CloseAsync run the blocking work on thread-pool tasks and report the outcome both as the task
 * result and through OpenComplete or CloseComplete, catching exceptions into those result objects.
 * While connecting, the Rebex callbacks for the banner, the host-key fingerprint and
 * keyboard-interactive authentication are relayed to this class's events, with WaitState showing
 * which handler is pending. After a successful open, a background loop sends keep-alives every ten
 * seconds; if a check fails, it tears the tunnel down and raises ConnectionLost. State, _ssh and
 * _tunnel are shared by the open, close and heartbeat paths.
 */
using System;
using System.Collections.Generic;
using CytaTro.FileTransfer;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace CytaTro.SSHTunneling
{
    /// <summary>
    /// Holds at most one gateway session and one forwarded endpoint at a time; Settings is fixed at
    /// construction, and State moves through Opening, Opened, Closing and Closed as the open, close
    /// and heartbeat paths run.
    /// </summary>
    public class SSHTunnel
    {
        #region Variables

        /// <summary>
        /// Assigned only after the tunnel has started, so a non-null value means a fully opened
        /// session; the heartbeat and the close path both act on it.
        /// </summary>
        private Ssh _ssh = null;
        /// <summary>
        /// Set as soon as the SOCKS server or outgoing tunnel is started, and nulled by both
        /// teardown paths.
        /// </summary>
        private SshTunnel _tunnel = null;
        /// <summary>
        /// Polled by the heartbeat loop; clearing it ends the loop after its current sleep.
        /// </summary>
        private bool _waitRunning = false;

        /// <summary>
        /// Seconds between heartbeat checks; _DoSleep multiplies by 1000, so 10 becomes a 10000 ms
        /// sleep.
        /// </summary>
        private const int _pingTimeout = 10;
        /// <summary>
        /// Hash used to format the server key fingerprint handed to CheckFingerprint; its name is
        /// reported alongside as the fingerprint algorithm.
        /// </summary>
        private const SignatureHashAlgorithm _fingerprintAlgorithm = SignatureHashAlgorithm.MD5;

        private SSHTunnelSettings _settings;

        private SSHTunnelStates _state;
        private SSHTunnelWaitStates _waitState;

        #endregion

        #region Events

        #region CheckFingerprint

        /// <summary>
        /// Each backing delegate starts as an empty anonymous delegate, so raising it directly
        /// cannot hit a null reference.
        /// </summary>
        private EventHandler<SSHTunnelFingerprintCheckEventArgs> _checkFingerprintEvent = delegate { };
        public event EventHandler<SSHTunnelFingerprintCheckEventArgs> CheckFingerprint
        {
            // Lock-free subscribe: combine with the current list, then CompareExchange stores the
            // result only if the field is unchanged; if another thread swapped it meanwhile, the
            // loop retries with the newer list so no subscription is lost. Every event below uses
            // the same pattern.
            add { EventHandler<SSHTunnelFingerprintCheckEventArgs> handler = _checkFingerprintEvent; EventHandler<SSHTunnelFingerprintCheckEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelFingerprintCheckEventArgs> newValue = (EventHandler<SSHTunnelFingerprintCheckEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _checkFingerprintEvent, newValue, wasValue); } while (wasValue != handler); }
            // Mirror of add using Delegate.Remove; removing a handler that was never added leaves
            // the list as it was.
            remove { EventHandler<SSHTunnelFingerprintCheckEventArgs> handler = _checkFingerprintEvent; EventHandler<SSHTunnelFingerprintCheckEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelFingerprintCheckEventArgs> newValue = (EventHandler<SSHTunnelFingerprintCheckEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _checkFingerprintEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region AuthenticationRequest

        /// <summary>
        /// Raised during Login for keyboard-interactive prompts; handlers fill in responses or set
        /// Cancel or Ignore.
        /// </summary>
        private EventHandler<SSHTunnelAuthenticationRequestEventArgs> _authenticationRequestEvent = delegate { };
        public event EventHandler<SSHTunnelAuthenticationRequestEventArgs> AuthenticationRequest
        {
            add { EventHandler<SSHTunnelAuthenticationRequestEventArgs> handler = _authenticationRequestEvent; EventHandler<SSHTunnelAuthenticationRequestEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelAuthenticationRequestEventArgs> newValue = (EventHandler<SSHTunnelAuthenticationRequestEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _authenticationRequestEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelAuthenticationRequestEventArgs> handler = _authenticationRequestEvent; EventHandler<SSHTunnelAuthenticationRequestEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelAuthenticationRequestEventArgs> newValue = (EventHandler<SSHTunnelAuthenticationRequestEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _authenticationRequestEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region BannerReceived

        /// <summary>
        /// Raised when the server sends its pre-login banner.
        /// </summary>
        private EventHandler<SSHTunnelBannerEventArgs> _bannerReceivedEvent = delegate { };
        public event EventHandler<SSHTunnelBannerEventArgs> BannerReceived
        {
            add { EventHandler<SSHTunnelBannerEventArgs> handler = _bannerReceivedEvent; EventHandler<SSHTunnelBannerEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelBannerEventArgs> newValue = (EventHandler<SSHTunnelBannerEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _bannerReceivedEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelBannerEventArgs> handler = _bannerReceivedEvent; EventHandler<SSHTunnelBannerEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelBannerEventArgs> newValue = (EventHandler<SSHTunnelBannerEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _bannerReceivedEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region OpenComplete

        /// <summary>
        /// Raised once per OpenAsync with either a null error or the exception that ended the
        /// attempt.
        /// </summary>
        private EventHandler<SSHTunnelOpenEventArgs> _openCompleteEvent = delegate { };
        public event EventHandler<SSHTunnelOpenEventArgs> OpenComplete
        {
            add { EventHandler<SSHTunnelOpenEventArgs> handler = _openCompleteEvent; EventHandler<SSHTunnelOpenEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelOpenEventArgs> newValue = (EventHandler<SSHTunnelOpenEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _openCompleteEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelOpenEventArgs> handler = _openCompleteEvent; EventHandler<SSHTunnelOpenEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelOpenEventArgs> newValue = (EventHandler<SSHTunnelOpenEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _openCompleteEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region CloseComplete

        /// <summary>
        /// Raised once per CloseAsync with the same args the task returns.
        /// </summary>
        private EventHandler<SSHTunnelCloseEventArgs> _closeCompleteEvent = delegate { };
        public event EventHandler<SSHTunnelCloseEventArgs> CloseComplete
        {
            add { EventHandler<SSHTunnelCloseEventArgs> handler = _closeCompleteEvent; EventHandler<SSHTunnelCloseEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelCloseEventArgs> newValue = (EventHandler<SSHTunnelCloseEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _closeCompleteEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelCloseEventArgs> handler = _closeCompleteEvent; EventHandler<SSHTunnelCloseEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelCloseEventArgs> newValue = (EventHandler<SSHTunnelCloseEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _closeCompleteEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region ConnectionLost

        /// <summary>
        /// Raised by the heartbeat when a keep-alive check fails while the tunnel is Opened.
        /// </summary>
        private EventHandler<SSHTunnelConnectionLostEventArgs> _connectionLostEvent = delegate { };
        public event EventHandler<SSHTunnelConnectionLostEventArgs> ConnectionLost
        {
            add { EventHandler<SSHTunnelConnectionLostEventArgs> handler = _connectionLostEvent; EventHandler<SSHTunnelConnectionLostEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelConnectionLostEventArgs> newValue = (EventHandler<SSHTunnelConnectionLostEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _connectionLostEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelConnectionLostEventArgs> handler = _connectionLostEvent; EventHandler<SSHTunnelConnectionLostEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelConnectionLostEventArgs> newValue = (EventHandler<SSHTunnelConnectionLostEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _connectionLostEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion

        #region Log

        /// <summary>
        /// Receives the buffered Rebex debug log from a connect attempt when
        /// EnableDebugLoggingDuringConnect is set.
        /// </summary>
        private EventHandler<SSHTunnelLogEventArgs> _logEvent = delegate { };
        public event EventHandler<SSHTunnelLogEventArgs> Log
        {
            add { EventHandler<SSHTunnelLogEventArgs> handler = _logEvent; EventHandler<SSHTunnelLogEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelLogEventArgs> newValue = (EventHandler<SSHTunnelLogEventArgs>)Delegate.Combine(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _logEvent, newValue, wasValue); } while (wasValue != handler); }
            remove { EventHandler<SSHTunnelLogEventArgs> handler = _logEvent; EventHandler<SSHTunnelLogEventArgs> wasValue; do { wasValue = handler; EventHandler<SSHTunnelLogEventArgs> newValue = (EventHandler<SSHTunnelLogEventArgs>)Delegate.Remove(wasValue, value); handler = System.Threading.Interlocked.CompareExchange(ref _logEvent, newValue, wasValue); } while (wasValue != handler); }
        }
        #endregion
        #endregion

        #region Properties

        public SSHTunnelSettings Settings { get => _settings; private set => _settings = value; }
        public SSHTunnelStates State { get => _state; private set => _state = value; }
        /// <summary>
        /// Shows which callback handler the connecting thread is currently blocked on; reset to
        /// NotWaiting once the handler returns.
        /// </summary>
        public SSHTunnelWaitStates WaitState { get => _waitState; private set => _waitState = value; }
        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the settings; nothing connects until OpenAsync.
        /// </summary>
        public SSHTunnel(SSHTunnelSettings settings)
        {
            Settings = settings;
        }
        #endregion
        #region Methods

        #region Open/Close async

        /// <summary>
        /// Each call runs _OpenAsync on the thread pool; the task's result is the same object
        /// passed to OpenComplete, and failures arrive inside it rather than as a faulted task.
        /// </summary>
        public System.Threading.Tasks.Task<SSHTunnelOpenEventArgs> OpenAsync() => System.Threading.Tasks.Task.Run<SSHTunnelOpenEventArgs>(_OpenAsync);

        /// <summary>
        /// Same shape as OpenAsync; closing a tunnel that was never opened still completes with a
        /// null error.
        /// </summary>
        public System.Threading.Tasks.Task<SSHTunnelCloseEventArgs> CloseAsync() => System.Threading.Tasks.Task.Run<SSHTunnelCloseEventArgs>(_CloseAsync);
        #endregion

        #region Open

        /// <summary>
        /// Builds Rebex settings from Settings, connects, logs in, starts forwarding, then
        /// publishes the session and starts the heartbeat, in that order.
        /// </summary>
        private SSHTunnelOpenEventArgs _OpenAsync()
        {
            SSHTunnelOpenEventArgs result = null;

            Ssh ssh = null;
            try
            {
                SshSettings settings = new SshSettings() { PreferInteractiveAuthentication = Settings.SSHPreferKeyboardInteractiveOverPasswordAuthentication };

                SshParameters parameters = settings.SshParameters;
                parameters.MinimumRsaKeySize = 512;

                // In-memory key bytes take precedence over a key file path; with neither,
                // privateKey stays null and Login relies on the username and password.
                SshPrivateKey privateKey = null;
                if (Settings.PrivateKeyData != null && Settings.PrivateKeyData.Length != 0)
                {
                    privateKey = new SshPrivateKey(Settings.PrivateKeyData, Settings.PrivateKeyPassphrase);
                }
                else if (!string.IsNullOrEmpty(Settings.PrivateKeyPath))
                {
                    privateKey = new SshPrivateKey(Settings.PrivateKeyPath, Settings.PrivateKeyPassphrase);
                }

                // Settings holds seconds and Rebex expects milliseconds: 30 becomes 30000.
                int timeout = Settings.SSHTimeoutInSeconds * 1000;

                parameters.Compression = Settings.SSHCompression;

                // Overrides Rebex's key-exchange list only when a non-empty string is configured;
                // the string is passed through unchanged.
                if (!string.IsNullOrEmpty(Settings.KeyExchangeAlgorithms))
                    Rebex.Security.Cryptography.CryptoHelper.SetOption(parameters, "KeyExchangeAlgorithms", Settings.KeyExchangeAlgorithms);

                // With no explicit host-key algorithm list but a recorded known-hosts fingerprint
                // and its algorithm, the matching algorithm is preferred, so the server presents
                // the key type that fingerprint was recorded for.
                if (string.IsNullOrEmpty(Settings.HostKeyAlgorithms) && !string.IsNullOrEmpty(Settings.GatewayFingerprintFromKnownHostsAlgorithm) && !string.IsNullOrEmpty(Settings.GatewayFingerprintFromKnownHosts))
                {
                    var algorithm = Settings.GatewayFingerprintFromKnownHostsAlgorithm.ToSshHostKeyAlgorithm();
                    // None, Any, and algorithms not enabled in HostKeyAlgorithms leave Rebex's
                    // default preference in place.
                    if (algorithm != SshHostKeyAlgorithm.None && algorithm != SshHostKeyAlgorithm.Any)
                    {
                        if (parameters.HostKeyAlgorithms.HasFlag(algorithm))
                            parameters.PreferredHostKeyAlgorithm = algorithm;
                    }
                }

                // Handlers are attached before Connect so the banner, fingerprint and
                // authentication callbacks raised during Connect and Login reach this class.
                ssh = new Ssh() { Settings = settings, Timeout = timeout };
                
                ssh.BannerReceived += _OnBannerReceived;
                
                ssh.AuthenticationRequest += _OnAuthenticationRequested;
                
                State = SSHTunnelStates.Opening;

                // Attaches an in-memory log writer only when debug logging is enabled for connect.
                _SetLog(ssh);
                
                ssh.FingerprintCheck += _OnFingerprintCheck;
                // Connect and Login block the pool thread, including while the callback handlers
                // run; any failure here or below jumps to the catch block.
                ssh.Connect(Settings.GatewayHost, Settings.GatewayPort);
                ssh.Login(Settings.Username, Settings.Password, privateKey);
                // StartSocksServer lets clients pick destinations; otherwise every connection to
                // the local endpoint goes to TargetHost:TargetPort.
                if (Settings.StartSocksServer)
                {
                    _tunnel = ssh.StartSocksServer(Settings.LocalHost, Settings.LocalPort);
                }
                else
                {
                    _tunnel = ssh.StartOutgoingTunnel(Settings.LocalHost, Settings.LocalPort, Settings.TargetHost, Settings.TargetPort);
                }
                
                // The collected log is published once through Log, and the writer is then disposed
                // and detached, so nothing is logged after connecting.
                _ = _FlushLogAsync(ssh);
                _RemoveLog(ssh);
                // Published only now, which lets the catch block tell a half-opened session from
                // the stored one.
                _ssh = ssh;
                State = SSHTunnelStates.Opened;
                // Must follow the switch to Opened, since _StartConnectionLostDetection returns
                // early for any other state.
                _StartConnectionLostDetection();
                
                result = new SSHTunnelOpenEventArgs(null);
                
                // Raised synchronously on the pool thread running this method.
                _openCompleteEvent(this, result);
            }
            catch (Exception ex)
            {
                // The log is flushed on failure too, so connect diagnostics still reach Log
                // handlers.
                _ = _FlushLogAsync(ssh);
                _RemoveLog(ssh);
                // A session that has not yet been stored in _ssh is torn down here; one already
                // stored, for example when an OpenComplete handler throws, is left in place.
                if (ssh != null && ssh != _ssh)
                {
                    // Disconnect and Dispose errors are swallowed so the reported error stays the
                    // one that ended the open.
                    try { ssh.Disconnect(); } catch { }
                    try { ssh.Dispose(); } catch { }
                    ssh = null;
                }
                State = SSHTunnelStates.Closed;
                result = new SSHTunnelOpenEventArgs(ex);

                _openCompleteEvent(this, result);
            }
            finally
            {
                // Repeats the detach; once the writer is gone, or ssh has been nulled, _RemoveLog
                // just returns false.
                _RemoveLog(ssh);
            }

            return result;
        }

        /// <summary>
        /// Returns whether a writer was attached.
        /// </summary>
        private bool _SetLog(Ssh ssh)
        {
            if (ssh != null && Settings.EnableDebugLoggingDuringConnect)
            {
                // Verbose output is buffered in memory until _FlushLogAsync reads it.
                ssh.LogWriter = new SSHTunnelMemoryLogWriter(Rebex.LogLevel.Verbose);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the writer when it derives from LogWriterBase and detaches it; returns false
        /// when nothing was attached.
        /// </summary>
        private bool _RemoveLog(Ssh ssh)
        {
            if (ssh != null && ssh.LogWriter != null)
            {
                Rebex.LogWriterBase lwb = ssh.LogWriter as Rebex.LogWriterBase;
                if (lwb != null)
                    lwb.Dispose();
                ssh.LogWriter = null;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on the calling thread and raises Log once with all buffered text; returns false
        /// when logging is disabled, the writer is not the memory writer, or nothing was collected.
        /// </summary>
        private bool _FlushLogAsync(Ssh ssh)
        {
            if (ssh != null && Settings.EnableDebugLoggingDuringConnect)
            {
                SSHTunnelMemoryLogWriter logWriter = ssh.LogWriter as SSHTunnelMemoryLogWriter;
                if (logWriter != null)
                {
                    string _line = logWriter.LogData;
                    if (!string.IsNullOrEmpty(_line))
                    {
                        _logEvent?.Invoke(this, new SSHTunnelLogEventArgs(_line));
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Close

        /// <summary>
        /// Clearing the heartbeat flag and leaving Opened first means a heartbeat pass that runs
        /// during teardown returns early instead of reporting a lost connection.
        /// </summary>
        private SSHTunnelCloseEventArgs _CloseAsync()
        {
            SSHTunnelCloseEventArgs result = null;
            try
            {
                _StopConnectionLostDetection();
                State = SSHTunnelStates.Closing;
                // The null-conditional calls make closing an unopened or already closed tunnel a
                // no-op that still ends in Closed with a null error.
                _tunnel?.Close();
                _tunnel = null;
                _ssh?.Disconnect();
                _ssh?.Dispose();
                _ssh = null;
                
                State = SSHTunnelStates.Closed;
                result = new SSHTunnelCloseEventArgs(null);
                
                _closeCompleteEvent(this, result);
            }
            catch (Exception ex)
            {
                // Any teardown failure still leaves State Closed and is reported through the
                // result instead of being thrown.
                State = SSHTunnelStates.Closed;
                result = new SSHTunnelCloseEventArgs(ex);
                
                _closeCompleteEvent(this, result);
            }            
            
            return result;
        }
        #endregion

        #region Connection Heartbeat

        /// <summary>
        /// Starts only for an opened tunnel; the loop runs on its own pool task and holds that
        /// thread while sleeping.
        /// </summary>
        private void _StartConnectionLostDetection()
        {
            if (State != SSHTunnelStates.Opened)
                return;
           
            _waitRunning = true;
            
            System.Threading.Tasks.Task.Run(() => _DoWait());
        }

        private void _StopConnectionLostDetection()
        {
            _waitRunning = false;
        }

        /// <summary>
        /// The first check runs immediately, then one every _pingTimeout seconds until the flag is
        /// cleared.
        /// </summary>
        private void _DoWait()
        {
            do
            {
                _Run();
            }
            while (_DoSleep());

        }

        /// <summary>
        /// The flag is read after sleeping, so a stop takes effect up to ten seconds later.
        /// </summary>
        private bool _DoSleep()
        {
            System.Threading.Thread.Sleep(_pingTimeout * 1000);

            if (_waitRunning == false)
                return false;

            return true;
        }

        /// <summary>
        /// Treats a disposed client, an exception from KeepAlive, or a session state of Closed as a
        /// lost connection.
        /// </summary>
        private void _Run()
        {
            if (_waitRunning == false) return;

            if (State != SSHTunnelStates.Opened) return;
            try
            {
                //ssh sessions
                if (_ssh.IsDisposed)
                    throw new Exception("ssh disposed");

                _ssh.Session.KeepAlive();
                if (_ssh.Session.State == SshState.Closed)
                    throw new Exception("ssh session closed");
            }
            catch (Exception ex)
            {
                // If a close began while the check was running, State is no longer Opened and the
                // failure is not reported as a lost connection.
                if (State != SSHTunnelStates.Opened) return;

                _StopConnectionLostDetection();

                // Teardown errors are swallowed; the finally block always sets Closed and raises
                // ConnectionLost with the exception that triggered it.
                try
                {
                    State = SSHTunnelStates.Closing;
                    _tunnel?.Close();
                    _tunnel = null;
                    _ssh?.Disconnect();
                    _ssh?.Dispose();
                    _ssh = null;
                }
                catch
                {

                }
                finally
                {
                    State = SSHTunnelStates.Closed;
                    _connectionLostEvent?.Invoke(this, new SSHTunnelConnectionLostEventArgs(ex));
                }
            }
        }
        #endregion

        #region Private Events

        /// <summary>
        /// Copies the Rebex prompts into this class's item type and raises AuthenticationRequest
        /// synchronously, so Login waits until the handler returns.
        /// </summary>
        private void _OnAuthenticationRequested(object sender, SshAuthenticationRequestEventArgs e)
        {
            SSHTunnelAuthenticationRequestEventArgs eventArgs = null;

            List<SSHTunnelAuthenticationRequestItem> items = new List<SSHTunnelAuthenticationRequestItem>(e.Items != null ? e.Items.Count : 0);
            int itemsCounter = 0;

            foreach (SshAuthenticationRequestItem item in e.Items)
            {
                items.Add(new SSHTunnelAuthenticationRequestItem(item.IsSecret, item.Prompt));
            }

            eventArgs = new SSHTunnelAuthenticationRequestEventArgs(e.Name, e.Instructions, items.ToArray());

            WaitState = SSHTunnelWaitStates.WaitForCustomAuthentication;
            _authenticationRequestEvent(this, eventArgs);
            WaitState = SSHTunnelWaitStates.NotWaiting;

            // Cancel wins over Ignore; when neither is set, the handler's responses are copied
            // back to Rebex.
            if (eventArgs.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (eventArgs.Ignore)
            {
                e.Ignore();
                return;
            }

            // Responses are copied back by position over the handler's array, so it must keep the
            // order and count: with two prompts, items 0 and 1 fill Rebex items 0 and 1.
            // itemsCounter always equals i.
            for (int i = 0; i < eventArgs.Items.Length; i++)
            {
                e.Items[i].Response = eventArgs.Items[itemsCounter].Response;
                itemsCounter++;
            }
        }

        /// <summary>
        /// Gathers the host, fingerprint, public key and key details for CheckFingerprint; Rebex
        /// receives whatever Accept holds after the handlers return.
        /// </summary>
        private void _OnFingerprintCheck(object sender, SshFingerprintEventArgs e)
        {
            string algorithmName = _fingerprintAlgorithm.ToString();
            string fingerprint = e.ServerKey.Fingerprint.ToString(_fingerprintAlgorithm, false);

            string publicKey = string.Empty;
            try
            {
                // The public key is reported as Base64; if it can't be read, an empty string is
                // sent and the check still goes ahead.
                var keyData = e.ServerKey.GetPublicKey();
                publicKey = (keyData != null ? Convert.ToBase64String(keyData) : string.Empty);
            }
            catch
            {
            }
            string keyId = e.ServerKey.KeyAlgorithmId;
            SshHostKeyAlgorithm keyAlgorithm = e.ServerKey.KeyAlgorithm;
            string keyAlgorithmName = keyAlgorithm.ToString();
            int keySize = e.ServerKey.KeySize;

            // The host comes from the sending client's ServerName, falling back to the configured
            // gateway host when that is unavailable or empty.
            Ssh sshSession = sender as Ssh;

            string host = string.Empty;
            if (sshSession != null)
                try
                {
                    host = sshSession.ServerName;
                }
                catch
                {
                }


            if (string.IsNullOrEmpty(host))
            {
                host = Settings.GatewayHost;
            }

            SSHTunnelFingerprintCheckEventArgs checkFingerprintEventArgs = new SSHTunnelFingerprintCheckEventArgs(host, fingerprint, publicKey, algorithmName, keyId, keyAlgorithmName, keySize);

            // WaitState stays WaitForFingerprintTrust while the connecting thread is blocked in
            // the handler.
            WaitState = SSHTunnelWaitStates.WaitForFingerprintTrust;
            _checkFingerprintEvent?.Invoke(this, checkFingerprintEventArgs);
            WaitState = SSHTunnelWaitStates.NotWaiting;

            e.Accept = checkFingerprintEventArgs.Accept;
        }

        /// <summary>
        /// Relays the banner text; Connect waits until the handlers return.
        /// </summary>
        private void _OnBannerReceived(object sender, SshMessageEventArgs e)
        {
            WaitState = SSHTunnelWaitStates.WaitForBannerAcknowledgement;
            _bannerReceivedEvent?.Invoke(this, new SSHTunnelBannerEventArgs(e.Message));
            WaitState = SSHTunnelWaitStates.NotWaiting;
        }
        #endregion
        #endregion
    }
}
