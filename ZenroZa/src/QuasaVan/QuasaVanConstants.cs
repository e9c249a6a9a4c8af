/*
 * Holds enumerations for connection and object settings: transfer and terminal types, property
 * kinds, auto-fill actions, gateway usage, remote desktop modes, serial port options, TeamViewer
 * types, to-do status, window modes and object types. Members without explicit numbers are
 * numbered by position from 0.
 */
using System.Security.Cryptography;

namespace QuasaVan
{
    public enum QuasaVanFileTransferConnectionTypes
    {
        FTP,
        FTPWithImplicitSSL,
        FTPWithExplicitTLSSSL,
        SFTP,
        SCP
    }

    /// <summary>
    /// The type of Web property
    /// </summary>
    public enum QuasaVanCustomPropertyTypes
    {
        Text,
        Protected,
        URL,
        Email,
        Address,
        Phone,
        Date,
        YesNo,
        Header,
    }

    public enum QuasaVanAutoFillElementActions
    {
        Fill,
        Click,
        Focus
    }

    /// <summary>
    /// Determines when the Remote Desktop Gateway will be used for the Connection.
    /// </summary>
    public enum QuasaVanRemoteDesktopGatewayUsage
    {
        /// <summary>
        /// Never is 0, so an unset value of this type reads as Never.
        /// </summary>
        Never,
        Always,
        OnDemand
    }

    public enum QuasaVanRemoteDesktopResizeModes
    {
        ScrollBars,
        SmartSizing,
        SmartReconnect
    }

    public enum QuasaVanRemoteDesktopHyperVModes
    {
        None,
        HyperVHost,
        HyperVInstance
    }

    public enum QuasaVanSecureGatewayUsage
    {
        /// <summary>
        /// Never is 0 here too, making it the default value.
        /// </summary>
        Never,
        Always,
        OnDemand,
    }

    /// <summary>
    /// Parity values are explicit, 0 to 4, so their numbers stay fixed even if members are
    /// reordered.
    /// </summary>
    public enum QuasaVanSerialPortParity
    {
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4,
    }

    /// <summary>
    /// OnePointFive is 3, not 1.5, and None is 0: each value is a code, not a count of bits.
    /// </summary>
    public enum QuasaVanSerialPortStopBits
    {
        None = 0,
        One = 1,
        Two = 2,
        OnePointFive = 3,
    }

    public enum QuasaVanTeamViewerConnectionTypes
    {
        RemoteControl,
        FileTransfer,
        Meeting,
        VPN,
        ManagementConsole,
        PromptForType
    }

    public enum QuasaVanTerminalConnectionTypes
    {
        SSH,
        Telnet,
        SerialPort,
        CustomTerminal,
    }

    public enum QuasaVanToDoStatus
    {
        Active,
        Completed
    }

    public enum QuasaVanWindowModes
    {
        Embedded,
        External,
        FullScreen
    }

    /// <summary>
    /// Numbered by position from 0; appending new members after the last one keeps existing numbers
    /// unchanged.
    /// </summary>
    public enum QuasaVanObjectTypes
    {
        /// <summary>
        /// Undefined - should not appear in exported JSON for backwards compatibility
        /// </summary>
        [QuasaVanHiddenFromDocumentation]
        __Unknown,


        /// <summary>
        /// __Unknown takes 0, so Folder is 1, and inserting a member above it shifts every later
        /// number.
        /// </summary>
        Folder,



        /// <summary>
        /// The attribute leaves the numbering alone: DynamicFolder is 2 and Credential is 3.
        /// </summary>
        [QuasaVanHiddenFromDocumentation]
        DynamicFolder,
        Credential,

        DynamicCredential,
        ToDo,
        Information,
        CommandTask,
        KeySequenceTask,
        SecureGateway,
        DraroTec,
        RemoteDesktopGateway,
        RemoteDesktopConnection,
        TerminalConnection,
        WebConnection,
        VNCConnection,
        FileTransferConnection,
        TeamViewerConnection,
        ExternalApplicationConnection,
        PerformanceConnection,
        VMwareConnection,
        HyperVConnection,
        WindowsEventsConnection,
        WindowsServicesConnection,
        WindowsProcessesConnection,
        TerminalServicesConnection,
        /// <summary>
        /// PowerShellConnection is last at 26.
        /// </summary>
        PowerShellConnection
    }


}
