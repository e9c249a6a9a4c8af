namespace CytaTro.Server.DraroTec;
using System;

public class DraroTecRequest
{
    public Guid ID { get; set; } = Guid.NewGuid();
    public int ContractVersion { get; set; }
    public string GatewayHostname { get; set; }
    public string FailoverHosts { get; set; }
    public int FailoverHostIndex { get; set; }
    public int GatewayPort { get; set; }
    public string GatewayUsername { get; set; }
    public string GatewayPassword { get; set; }
    public string DestinationHostnames { get; set; }
    public string DestinationUsername { get; set; }
    public string DestinationPassword { get; set; }
    public string ForcedDestinationHost { get; set; }
    public string RequestUsername { get; set; }
    public string ManagementModuleID { get; set; }
    public string RequestCommand { get; set; }
    public SerializableDictionary<string, string> RequestArguments { get; set; }
    public long RequestMaxRecords { get; set; }
    public long RequestRecordOffset { get; set; }
    public int ClientTimeoutInMs { get; set; }
    public bool LocalExecution { get; set; }
    public bool TrackRunningServerCall { get; set; }
    public string EncodingMode { get; set; }

    public string ModuleName => ManagementModuleID;
    public int ModuleVersion => ContractVersion;
    public string ActionName => RequestCommand;
    public string UserName => GatewayUsername;
    public string Password => GatewayPassword;

    public string this[string key] => RequestArguments != null && RequestArguments.TryGetValue(key, out var value) ? value : null;
}
