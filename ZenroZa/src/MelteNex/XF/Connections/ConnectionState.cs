/*
 * Seven connection states, implicitly numbered 0 through 6 in declared order.
 */
namespace MelteNex.XF.Connections
{
    public enum ConnectionState
    {
        Connecting,
        Connect,
        Disconnect,
        Reconnect,
        Close,
        Failed,
        Disconnecting,
    }
}
