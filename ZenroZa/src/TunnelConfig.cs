/// <summary>
/// Holds one tunnel's settings and state: gateway host and port are fixed by the constructor, while
/// local port, enabled, bound port, connected and proxy flags can be changed afterward by other
/// code.
/// </summary>
internal class TunnelConfig
{
    private string m_GatewayHost = string.Empty;
    private int m_GatewayPort;
    private int m_LocalPort;
    private bool m_Enabled;
    /// <summary>
    /// Starts at -1 instead of the default 0, so the initial value stays distinct from any later
    /// assignment of 0.
    /// </summary>
    private int m_BoundPort = -1;
    private bool m_IsConnected;

    internal string GatewayHost
    {
        get { return this.m_GatewayHost; }
        private set { this.m_GatewayHost = value; }
    }

    internal int GatewayPort
    {
        get { return this.m_GatewayPort; }
        private set { this.m_GatewayPort = value; }
    }

    internal int LocalPort
    {
        get { return this.m_LocalPort; }
        set { this.m_LocalPort = value; }
    }

    internal bool Enabled
    {
        get { return this.m_Enabled; }
        set { this.m_Enabled = value; }
    }

    internal int BoundPort
    {
        get { return this.m_BoundPort; }
        set { this.m_BoundPort = value; }
    }

    internal bool IsConnected
    {
        get { return this.m_IsConnected; }
        set { this.m_IsConnected = value; }
    }

    internal bool IsProxy { get; set; }

    internal TunnelConfig(string gatewayHost, int gatewayPort)
    {
        // Stored as given with no null check, so a null argument replaces the string.Empty
        // initializer.
        this.GatewayHost = gatewayHost;
        this.GatewayPort = gatewayPort;
    }
}
