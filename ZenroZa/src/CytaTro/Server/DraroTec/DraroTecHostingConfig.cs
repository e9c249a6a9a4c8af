namespace CytaTro.Server.DraroTec;

public class DraroTecHostingConfig
{
    public FendaTorHostingMode ServiceHostingMode { get; set; }
    public FendaTorHostingProtocol Protocol { get; set; }
    public string DraroTecObjectID { get; set; }
    public string ServerUrl { get; set; }
    public string ApiKey { get; set; }
}
