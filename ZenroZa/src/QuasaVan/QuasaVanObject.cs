using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuasaVan
{
    public class QuasaVanObject
    {
        public QuasaVanObjectTypes Type { get; set; }

        public QuasaVanWindowModes WindowMode { get; set; }
        public QuasaVanTerminalConnectionTypes TerminalConnectionType { get; set; }
        public QuasaVanSerialPortParity Parity { get; set; }
        public QuasaVanSerialPortStopBits StopBits { get; set; }
        public QuasaVanFileTransferConnectionTypes FileTransferConnectionType { get; set; }
        public QuasaVanTeamViewerConnectionTypes TeamViewerConnectionType { get; set; }
        public QuasaVanToDoStatus ToDoStatus { get; set; }
        public QuasaVanRemoteDesktopGatewayUsage UsageMode { get; set; }
        public QuasaVanSecureGatewayUsage SecureGatewayUsage { get; set; }
        public QuasaVanRemoteDesktopResizeModes RemoteDesktopResizeMode { get; set; }
        public QuasaVanRemoteDesktopHyperVModes RemoteDesktopHyperVMode { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public string ScriptInterpreter { get; set; }
        public string Script { get; set; }
        public string DynamicCredentialScriptInterpreter { get; set; }
        public string DynamicCredentialScript { get; set; }
        public string ExternalName { get; set; }
        public string Path { get; set; }
        public string Color { get; set; }
        public string IconName { get; set; }
        public string CustomField1 { get; set; }
        public string CustomField2 { get; set; }
        public string CustomField3 { get; set; }
        public string CustomField4 { get; set; }
        public string CustomField5 { get; set; }
        public string CustomField6 { get; set; }
        public string CustomField7 { get; set; }
        public string CustomField8 { get; set; }
        public string CustomField9 { get; set; }
        public string CustomField10 { get; set; }
        public string CustomField11 { get; set; }
        public string CustomField12 { get; set; }
        public string CustomField13 { get; set; }
        public string CustomField14 { get; set; }
        public string CustomField15 { get; set; }
        public string CustomField16 { get; set; }
        public string CustomField17 { get; set; }
        public string CustomField18 { get; set; }
        public string CustomField19 { get; set; }
        public string CustomField20 { get; set; }
        public string URI { get; set; }
        public string ComputerName { get; set; }
        public string PhysicalAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string PrivateKeyPath { get; set; }
        public string PrivateKeyContent { get; set; }
        public string Passphrase { get; set; }
        public string CredentialID { get; set; }
        public string CredentialName { get; set; }
        public string PreConnectTaskID { get; set; }
        public string PreConnectTaskName { get; set; }
        public string PostDisconnectTaskID { get; set; }
        public string PostDisconnectTaskName { get; set; }
        public string KeySequenceTaskID { get; set; }
        public string KeySequenceTaskName { get; set; }
        public string KeySequence { get; set; }
        public string SecureGatewayID { get; set; }
        public string SecureGatewayCredentialID { get; set; }
        public string SecureGatewayCredentialName { get; set; }
        public string SecureGatewayUsername { get; set; }
        public string SecureGatewayPassword { get; set; }
        public string DependsOnSecureGatewayID { get; set; }
        public string ManagementEndpointID { get; set; }
        public string RDSGatewayID { get; set; }
        public string RDSGatewayHostName { get; set; }
        public string RDSGatewayCredentialID { get; set; }
        public string RDSGatewayCredentialName { get; set; }
        public string RDSGatewaySimpleUserName { get; set; }
        public string RDSGatewaySimplePassword { get; set; }
        public string HyperVInstance { get; set; }
        public string PortName { get; set; }
        public string CustomCommand { get; set; }
        public string CommandLine { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public string CommandLineOSX { get; set; }
        public string ArgumentsOSX { get; set; }
        public string WorkingDirectoryOSX { get; set; }

        public int Port { get; set; }
        public int SecureGatewayPort { get; set; }
        public int HyperVPort { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public int AutoFillDelay { get; set; }

        public bool ColorFromParent { get; set; }
        public bool IsFavorite { get; set; }
        public bool CredentialsFromParent { get; set; }
        public bool CredentialsFromContext { get; set; }
        public bool PreConnectTaskFromParent { get; set; }
        public bool PostDisconnectTaskFromParent { get; set; }
        public bool KeySequenceFromParent { get; set; }
        public bool SecureGatewayFromParent { get; set; }
        public bool ManagementEndpointFromParent { get; set; }
        public bool RDSGatewayFromParent { get; set; }
        public bool RDSGatewayUseConnectionCredentials { get; set; }
        public bool UseHttps { get; set; }
        public bool UseOptimizedMode { get; set; }
        public bool NoConfirmationRequired { get; set; }
        public bool RetryAutoFillUntilSuccess { get; set; }
        public bool ConnectToAdministerOrConsole { get; set; }
        public bool NetworkLevelAuthentication { get; set; }
        public bool HyperVEnhancedSessionMode { get; set; }
        public bool FTPFollowsPassiveMode { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public QuasaVanCustomProperty[] CustomProperties { get; set; }

        public QuasaVanAutoFillElement[] AutoFillMapping { get; set; }

        [JsonProperty("Objects")]
        public QuasaVanObject[] Children { get; set; }

        [JsonIgnore]
        public Guid InternalID { get; set; }

        [JsonIgnore]
        public bool HasExteralID { get; set; }

        [JsonIgnore]
        public string PrepPassword { get; set; }

        [JsonIgnore]
        public string PrepSecureGatewayPassword { get; set; }

        [JsonIgnore]
        public string PrepRDSGatewaySimplePassword { get; set; }

        [JsonIgnore]
        public string PrepPassphrase { get; set; }

        [JsonIgnore]
        public string PrepCustomProperties { get; set; }

        [JsonIgnore]
        public string PrepCustomField11 { get; set; }

        [JsonIgnore]
        public string PrepCustomField12 { get; set; }

        [JsonIgnore]
        public string PrepCustomField13 { get; set; }

        [JsonIgnore]
        public string PrepCustomField14 { get; set; }

        [JsonIgnore]
        public string PrepCustomField15 { get; set; }

        [JsonIgnore]
        public string PrepCustomField16 { get; set; }

        [JsonIgnore]
        public string PrepCustomField17 { get; set; }

        [JsonIgnore]
        public string PrepCustomField18 { get; set; }

        [JsonIgnore]
        public string PrepCustomField19 { get; set; }

        [JsonIgnore]
        public string PrepCustomField20 { get; set; }
    }
}
