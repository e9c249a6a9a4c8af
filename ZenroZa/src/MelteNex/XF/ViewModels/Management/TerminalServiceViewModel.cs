/*
 * Holds a snapshot of one terminal session's client, user, timing and display details. The
 * constructor copies each value from a TerminalServiceModel into private fields, and each property
 * afterwards only reads or overwrites its own field. Setters store the value directly and call
 * nothing else, so in the shown code a property change raises no notification and is not written
 * back to the model.
 */
using System;
using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
    /// <summary>
    /// The only constructor requires a model, so an instance cannot be created empty and filled in
    /// later through a parameterless constructor.
    /// </summary>
    public class TerminalServiceViewModel : ViewModel
    {
        #region Fields

        private string clientName;

        private string clientIPAddress;

        private string connectionState;

        /// <summary>
        /// The five DateTime? fields stay null whenever the model supplies null, so any consumer
        /// must handle a missing timestamp rather than assume a date.
        /// </summary>
        private DateTime? connectTime;

        private DateTime? currentTime;

        private DateTime? disconnectTime;

        private DateTime? loginTime;

        private DateTime? lastInputTime;

        /// <summary>
        /// Unlike the timestamps, idle time is kept as the model's string, so no duration
        /// arithmetic or parsing happens here.
        /// </summary>
        private string idleTime;

        /// <summary>
        /// Int fields would default to 0, but the constructor overwrites each one with the model's
        /// value.
        /// </summary>
        private int sessionId;

        private string userName;

        private string domainName;

        private string windowStationName;

        /// <summary>
        /// Width, height and colour depth are copied as plain integers with no range checks, so
        /// zero or negative values from the model pass through unchanged.
        /// </summary>
        private int desktopWidth;

        private int desktopHeight;

        private int colorDepth;

        private int buildNumber;

        #endregion

        public string ClientName
        {
            get { return this.clientName; }
            set { this.clientName = value; }
        }


        public string ClientIPAddress
        {
            get { return this.clientIPAddress; }
            set { this.clientIPAddress = value; }
        }


        public string ConnectionState
        {
            get { return this.connectionState; }
            set { this.connectionState = value; }
        }


        public DateTime? ConnectTime
        {
            get { return this.connectTime; }
            set { this.connectTime = value; }
        }


        public DateTime? CurrentTime
        {
            get { return this.currentTime; }
            set { this.currentTime = value; }
        }


        public DateTime? DisconnectTime
        {
            get { return this.disconnectTime; }
            set { this.disconnectTime = value; }
        }


        public DateTime? LoginTime
        {
            get { return this.loginTime; }
            set { this.loginTime = value; }
        }


        public DateTime? LastInputTime
        {
            get { return this.lastInputTime; }
            set { this.lastInputTime = value; }
        }


        public string IdleTime
        {
            get { return this.idleTime; }
            set { this.idleTime = value; }
        }


        public int SessionId
        {
            get { return this.sessionId; }
            set { this.sessionId = value; }
        }


        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }


        public string DomainName
        {
            get { return this.domainName; }
            set { this.domainName = value; }
        }


        public string WindowStationName
        {
            get { return this.windowStationName; }
            set { this.windowStationName = value; }
        }


        public int DesktopWidth
        {
            get { return this.desktopWidth; }
            set { this.desktopWidth = value; }
        }


        public int DesktopHeight
        {
            get { return this.desktopHeight; }
            set { this.desktopHeight = value; }
        }


        public int ColorDepth
        {
            get { return this.colorDepth; }
            set { this.colorDepth = value; }
        }


        public int BuildNumber
        {
            get { return this.buildNumber; }
            set { this.buildNumber = value; }
        }

        #region Fields

        /// <summary>
        /// This field sits in its own region but is assigned in the constructor like every other
        /// field.
        /// </summary>
        private string computerName;

        #endregion

        public string ComputerName
        {
            get { return this.computerName; }
            set { this.computerName = value; }
        }

        /// <summary>
        /// Reads each model property once, and the model must not be null or the first read throws
        /// NullReferenceException. The copied values are strings, ints and nullable DateTimes, so
        /// later changes to the model do not reach this object. The assignment order has no effect
        /// because each setter only stores its value.
        /// </summary>
        public TerminalServiceViewModel(TerminalServiceModel model)
        {
            this.ClientName = model.ClientName;
            this.ClientIPAddress = model.ClientIPAddress;
            this.ConnectTime = model.ConnectTime;
            this.CurrentTime = model.CurrentTime;
            this.ConnectionState = model.ConnectionState;
            this.DisconnectTime = model.DisconnectTime;
            this.WindowStationName = model.WindowStationName;
            this.SessionId = model.SessionId;
            this.IdleTime = model.IdleTime;
            this.LastInputTime = model.LastInputTime;
            this.UserName = model.UserName;
            this.BuildNumber = model.BuildNumber;
            this.LoginTime = model.LoginTime;
            this.DomainName = model.DomainName;
            this.DesktopHeight = model.DesktopHeight;
            this.ColorDepth = model.ColorDepth;
            this.DesktopWidth = model.DesktopWidth;
            this.ComputerName = model.ComputerName;
        }
    }
}
