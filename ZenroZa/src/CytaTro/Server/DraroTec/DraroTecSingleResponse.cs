namespace CytaTro.Server.DraroTec;
using System.Collections.Generic;
using CytaTro.Utils;

public class DraroTecSingleResponse
{
    public RUDataSet Data { get; set; }
    public string CompressedData { get; set; }
    public List<string> ResponseTracingMessages { get; set; } = new List<string>();
}
