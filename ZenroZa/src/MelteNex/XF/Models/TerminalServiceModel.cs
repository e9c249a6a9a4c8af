using System;

namespace MelteNex.XF.Models
{
    /// <summary>
    /// Class TerminalServiceModel.
    /// </summary>
    public class TerminalServiceModel
    {
        /// <summary>
        /// Gets or sets the name of the client.
        /// </summary>
        /// <value>The name of the client.</value>
        public virtual string ClientName { get; set; }
        /// <summary>
        /// Gets or sets the client IPAddress.
        /// </summary>
        /// <value>The client IPAddress.</value>
        public virtual string ClientIPAddress { get; set; }
        /// <summary>
        /// Gets or sets the state of the connection.
        /// </summary>
        /// <value>The state of the connection.</value>
        public virtual string ConnectionState { get; set; }
        /// <summary>
        /// Gets or sets the connect time.
        /// </summary>
        /// <value>The connect time.</value>
        public virtual DateTime? ConnectTime { get; set; }
        /// <summary>
        /// Gets or sets the current time.
        /// </summary>
        /// <value>The current time.</value>
        public virtual DateTime? CurrentTime { get; set; }
        /// <summary>
        /// Gets or sets the disconnect time.
        /// </summary>
        /// <value>The disconnect time.</value>
        public virtual DateTime? DisconnectTime { get; set; }
        /// <summary>
        /// Gets or sets the login time.
        /// </summary>
        /// <value>The login time.</value>
        public virtual DateTime? LoginTime { get; set; }
        /// <summary>
        /// Gets or sets the last input time.
        /// </summary>
        /// <value>The last input time.</value>
        public virtual DateTime? LastInputTime { get; set; }
        /// <summary>
        /// Gets or sets the idle time.
        /// </summary>
        /// <value>The idle time.</value>
        public virtual string IdleTime { get; set; }
        /// <summary>
        /// Gets or sets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        public virtual int SessionId { get; set; }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public virtual string UserName { get; set; }
        /// <summary>
        /// Gets or sets the name of the domain.
        /// </summary>
        /// <value>The name of the domain.</value>
        public virtual string DomainName { get; set; }
        /// <summary>
        /// Gets or sets the name of the window station.
        /// </summary>
        /// <value>The name of the window station.</value>
        public virtual string WindowStationName { get; set; }
        /// <summary>
        /// Gets or sets the width of the desktop.
        /// </summary>
        /// <value>The width of the desktop.</value>
        public virtual int DesktopWidth { get; set; }
        /// <summary>
        /// Gets or sets the height of the desktop.
        /// </summary>
        /// <value>The height of the desktop.</value>
        public virtual int DesktopHeight { get; set; }
        /// <summary>
        /// Gets or sets the color depth.
        /// </summary>
        /// <value>The color depth.</value>
        public virtual int ColorDepth { get; set; }
        /// <summary>
        /// Gets or sets the build number.
        /// </summary>
        /// <value>The build number.</value>
        public virtual int BuildNumber { get; set; }
        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public virtual string ComputerName { get; set; }
    }
}
