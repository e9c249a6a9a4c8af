// Stand-in for the paid Rebex library: the SSH client members the app calls, handing the work to SSH.NET.
using System;
using System.Collections.Generic;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Rebex.Net
{
    public class Ssh : IDisposable
    {
        SshClient _client;
        string _host;
        int _port;

        public SshSettings Settings { get; set; } = new SshSettings();
        public int Timeout { get; set; } = 60000;
        public LogWriterBase LogWriter { get; set; }
        public bool IsDisposed { get; private set; }
        public string ServerName => _host;
        public SshSession Session { get; }

        public event EventHandler<SshMessageEventArgs> BannerReceived;
        public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest;
        public event EventHandler<SshFingerprintEventArgs> FingerprintCheck;

        public Ssh()
        {
            Session = new SshSession(this);
        }

        internal SshClient Client => _client;

        public void Connect(string serverName, int serverPort)
        {
            _host = serverName;
            _port = serverPort;
        }

        public void Login(string userName, string password, SshPrivateKey privateKey)
        {
            var methods = new List<AuthenticationMethod>();
            if (privateKey != null)
                methods.Add(new PrivateKeyAuthenticationMethod(userName, privateKey.Key));

            var interactive = new KeyboardInteractiveAuthenticationMethod(userName);
            interactive.AuthenticationPrompt += (s, e) => OnPrompt(e, password);
            AuthenticationMethod plain = password != null ? new PasswordAuthenticationMethod(userName, password) : null;
            if (Settings.PreferInteractiveAuthentication)
                methods.Add(interactive);
            if (plain != null)
                methods.Add(plain);
            if (!Settings.PreferInteractiveAuthentication)
                methods.Add(interactive);

            var info = new ConnectionInfo(_host, _port, userName, methods.ToArray()) { Timeout = TimeSpan.FromMilliseconds(Timeout) };
            if (LogWriter != null)
                info.LoggerFactory = new LogWriterLoggerFactory(LogWriter);
            info.AuthenticationBanner += (s, e) => BannerReceived?.Invoke(this, new SshMessageEventArgs(e.BannerMessage));
            Settings.SshParameters.Apply(info);

            _client = new SshClient(info);
            _client.HostKeyReceived += OnHostKey;
            _client.Connect();
        }

        void OnHostKey(object sender, HostKeyEventArgs e)
        {
            var handler = FingerprintCheck;
            if (handler == null)
                return;
            var args = new SshFingerprintEventArgs(new SshPublicKey(e.HostKey, e.HostKeyName, e.KeyLength));
            handler(this, args);
            e.CanTrust = args.Accept;
        }

        void OnPrompt(AuthenticationPromptEventArgs e, string password)
        {
            var items = new List<SshAuthenticationRequestItem>();
            foreach (var prompt in e.Prompts)
                items.Add(new SshAuthenticationRequestItem(!prompt.IsEchoed, prompt.Request));

            var args = new SshAuthenticationRequestEventArgs(string.Empty, e.Instruction, items);
            var handler = AuthenticationRequest;
            if (handler == null)
                args.Ignore();
            else
                handler(this, args);

            if (args.Cancel)
                throw new SshAuthenticationException("Authentication was canceled.");

            int i = 0;
            foreach (var prompt in e.Prompts)
            {
                var item = items[i++];
                prompt.Response = args.IsIgnored ? (item.IsSecret ? password ?? string.Empty : string.Empty) : item.Response ?? string.Empty;
            }
        }

        public SshTunnel StartOutgoingTunnel(string localHost, int localPort, string remoteHost, int remotePort)
        {
            return Start(new ForwardedPortLocal(localHost, (uint)localPort, remoteHost, (uint)remotePort));
        }

        public SshTunnel StartSocksServer(string localHost, int localPort)
        {
            return Start(new ForwardedPortDynamic(localHost, (uint)localPort));
        }

        SshTunnel Start(ForwardedPort port)
        {
            _client.AddForwardedPort(port);
            port.Start();
            return new SshTunnel(_client, port);
        }

        public void Disconnect()
        {
            _client?.Disconnect();
        }

        public void Dispose()
        {
            _client?.Dispose();
            IsDisposed = true;
        }
    }

    public enum SshState
    {
        None,
        Connected,
        Closed
    }

    public class SshSession
    {
        readonly Ssh _ssh;

        internal SshSession(Ssh ssh)
        {
            _ssh = ssh;
        }

        public SshState State => _ssh.Client == null ? SshState.None : _ssh.Client.IsConnected ? SshState.Connected : SshState.Closed;

        public void KeepAlive()
        {
#pragma warning disable CS0618
            _ssh.Client?.SendKeepAlive();
#pragma warning restore CS0618
        }
    }

    public class SshTunnel
    {
        readonly SshClient _client;
        readonly ForwardedPort _port;

        internal SshTunnel(SshClient client, ForwardedPort port)
        {
            _client = client;
            _port = port;
        }

        public void Close()
        {
            _port.Stop();
            _client.RemoveForwardedPort(_port);
            _port.Dispose();
        }
    }
}
