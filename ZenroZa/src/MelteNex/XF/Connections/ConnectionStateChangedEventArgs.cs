using System;

namespace MelteNex.XF.Connections
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(Guid id, ConnectionState state, Exception exception)
        {
            ID = id;
            ConnectionState = state;
            Exception = exception;
        }

        public Guid ID { get; }

        public ConnectionState ConnectionState { get; }

        public Exception Exception { get; }
    }
}
