using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using CytaTro.SSHTunneling;
using TaltaBex;

/// <summary>
/// Opens and closes the SSH tunnels of connections through their secure gateways, one tunnel per
/// connection, and passes the tunnels' questions to whoever subscribed.
/// </summary>
internal class DiagnosticsLogger : IEnumerable<SSHTunnel>
{
    static readonly DiagnosticsLogger instance = new DiagnosticsLogger();

    readonly List<SSHTunnel> mTunnels = new List<SSHTunnel>();

    internal static DiagnosticsLogger Instance => instance;

    internal RoyalStore Store { get; set; }

    internal RoyalLogStoreBase LogStore { get; set; }

    internal string ApplicationName { get; set; }

    internal event EventHandler<SSHTunnelFingerprintCheckEventArgs> CheckFingerprintDelegate;
    internal event EventHandler<SSHTunnelConnectionLostEventArgs> ConnectionLost;
    internal event EventHandler<TunnelEventArgs> CredentialsRequested;
    internal event EventHandler<SSHTunnelResolvePrivateKeyFileEventArgs> KeyFileResolver;
    internal event EventHandler<SSHTunnelBannerEventArgs> BannerDelegate;
    internal event EventHandler<SSHTunnelAuthenticationRequestEventArgs> AuthenticationRequestDelegate;

    /// <summary>
    /// Opens a tunnel from a free local port through the connection's secure gateway to the host
    /// and port of the config, and returns the local port; -1 when the connection has no gateway.
    /// </summary>
    internal int OpenTunnel(Guid connectionId, TunnelConfig config)
    {
        RoyalConnection connection = Store?.GetObjectByID(connectionId, ObjectScopes.All) as RoyalConnection;
        RoyalGatewayBase gateway = connection != null && connection.SecureGatewayUsageMode > 0
            ? Store.GetObjectByID(connection.SecureGatewayID, ObjectScopes.All) as RoyalGatewayBase
            : null;
        if (gateway == null)
            return -1;

        CloseTunnel(connectionId);

        CredentialInfo credential = gateway.GetEffectiveCredential();
        SSHTunnelSettings settings = new SSHTunnelSettings
        {
            ConnectionID = connectionId,
            SecureGatewayID = gateway.ID,
            Name = gateway.Name,
            GatewayHost = gateway.SecureGatewayHost,
            GatewayPort = gateway.SecureGatewayPort > 0 ? gateway.SecureGatewayPort : 22,
            GatewayCachedFingerprint = gateway.SecureGatewayFingerprint,
            Username = credential?.Username,
            Password = credential?.Password,
            PrivateKeyPath = credential?.PrivateKeyPath,
            PrivateKeyData = credential?.PrivateKeyContent,
            PrivateKeyPassphrase = credential?.Passphrase,
            TargetHost = config.GatewayHost,
            TargetPort = config.GatewayPort,
            LocalHost = IPAddress.Loopback.ToString(),
            LocalPort = config.LocalPort > 0 ? config.LocalPort : GetFreePort(),
            StartSocksServer = config.IsProxy,
            SSHSoftwareName = ApplicationName
        };

        if (string.IsNullOrEmpty(settings.Username) || string.IsNullOrEmpty(settings.Password) && settings.PrivateKeyData == null && string.IsNullOrEmpty(settings.PrivateKeyPath))
            RequestCredentials(settings);

        if (!string.IsNullOrEmpty(settings.PrivateKeyPath) && !File.Exists(settings.PrivateKeyPath))
        {
            SSHTunnelResolvePrivateKeyFileEventArgs keyFile = new SSHTunnelResolvePrivateKeyFileEventArgs(settings.PrivateKeyPath);
            KeyFileResolver?.Invoke(this, keyFile);
            settings.PrivateKeyPath = keyFile.PrivateKeyFilePath;
        }

        SSHTunnel tunnel = new SSHTunnel(settings);
        tunnel.CheckFingerprint += OnCheckFingerprint;
        tunnel.AuthenticationRequest += (s, e) => AuthenticationRequestDelegate?.Invoke(s, e);
        tunnel.BannerReceived += (s, e) => BannerDelegate?.Invoke(s, e);
        tunnel.Log += OnLog;
        tunnel.ConnectionLost += OnConnectionLost;

        SSHTunnelOpenEventArgs result = tunnel.OpenAsync().GetAwaiter().GetResult();
        if (result.Error != null)
            ExceptionDispatchInfo.Capture(result.Error).Throw();

        lock (mTunnels)
            mTunnels.Add(tunnel);

        config.BoundPort = settings.LocalPort;
        config.IsConnected = true;
        return config.BoundPort;
    }

    internal void CloseTunnel(Guid connectionId)
    {
        SSHTunnel tunnel;
        lock (mTunnels)
        {
            tunnel = mTunnels.FirstOrDefault(t => t.Settings.ConnectionID == connectionId);
            mTunnels.Remove(tunnel);
        }
        if (tunnel == null)
            return;

        SSHTunnelCloseEventArgs result = tunnel.CloseAsync().GetAwaiter().GetResult();
        if (result.Error != null)
            ExceptionDispatchInfo.Capture(result.Error).Throw();
    }

    internal SSHTunnel GetTunnelWithEndpoint(string host, int port)
    {
        lock (mTunnels)
            return mTunnels.FirstOrDefault(t => string.Equals(t.Settings.TargetHost, host, StringComparison.OrdinalIgnoreCase) && t.Settings.TargetPort == port);
    }

    void RequestCredentials(SSHTunnelSettings settings)
    {
        TunnelEventArgs args = new TunnelEventArgs(settings.SecureGatewayID)
        {
            Name = settings.Username,
            Description = settings.Password,
            Message = settings.PrivateKeyPassphrase,
            Data = settings.PrivateKeyData,
            Reason = settings.PrivateKeyPath
        };

        var handler = CredentialsRequested;
        if (handler == null)
            return;

        handler(this, args);
        if (!args.Success)
            throw new UserCanceledException();

        settings.Username = args.Name;
        settings.Password = args.Description;
        settings.PrivateKeyPassphrase = args.Message;
        settings.PrivateKeyData = args.Data;
        settings.PrivateKeyPath = args.Reason;
    }

    void OnCheckFingerprint(object sender, SSHTunnelFingerprintCheckEventArgs e)
    {
        // A fingerprint saved on the gateway is trusted without asking.
        SSHTunnel tunnel = (SSHTunnel)sender;
        if (!string.IsNullOrEmpty(tunnel.Settings.GatewayCachedFingerprint) && tunnel.Settings.GatewayCachedFingerprint == e.Fingerprint)
            e.Accept = true;
        else
            CheckFingerprintDelegate?.Invoke(sender, e);
    }

    void OnLog(object sender, SSHTunnelLogEventArgs e)
    {
        LogStore?.Add(new RoyalLogEntry
        {
            Message = e.LogMessage ?? string.Empty,
            Action = ((SSHTunnel)sender).Settings.Name ?? string.Empty,
            Severity = RoyalLogEntry.Severities.Debug
        });
    }

    void OnConnectionLost(object sender, SSHTunnelConnectionLostEventArgs e)
    {
        lock (mTunnels)
            mTunnels.Remove((SSHTunnel)sender);
        ConnectionLost?.Invoke(sender, e);
    }

    static int GetFreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public IEnumerator<SSHTunnel> GetEnumerator()
    {
        lock (mTunnels)
            return mTunnels.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

internal static class DiagnosticsLoggerHolder
{
    internal static DiagnosticsLogger GetLogger() => DiagnosticsLogger.Instance;
}
