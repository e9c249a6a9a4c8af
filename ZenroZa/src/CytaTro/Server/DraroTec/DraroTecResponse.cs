namespace CytaTro.Server.DraroTec;
using System;
using System.Collections.Generic;
using System.Linq;
using CytaTro.Utils;

public class DraroTecResponse
{
    public DraroTecResponse() : this(Guid.Empty)
    {
    }

    public DraroTecResponse(Guid requestId)
    {
        RequestID = requestId;
        State = ResponseStates.State_Uninitialized;
    }

    public Guid RequestID { get; set; }
    public DraroTecRequest Request { get; set; }
    public ResponseStates State { get; set; }
    public SerializableException RequestException { get; set; }
    public string ResponseErrorText { get; set; }
    public string TracingMessage { get; set; }
    public int ContractVersion { get; set; }
    public string EncryptedUpdatePath { get; set; }
    public SerializableDictionary<string, string> ResponseValues { get; set; } = new SerializableDictionary<string, string>();
    public List<DraroTecSingleResponse> Responses { get; set; } = new List<DraroTecSingleResponse>();

    public string this[string key] => ResponseValues != null && ResponseValues.TryGetValue(key, out var value) ? value : null;

    public DraroTecException GetException()
    {
        return RequestException?.ToException();
    }

    public List<DraroTecSingleResponse> GetData()
    {
        return Responses;
    }

    /// <summary>
    /// The metadata values of the module's data set, plus its MFA result under "MfaResult".
    /// </summary>
    public Dictionary<string, dynamic> GetModuleData(string module)
    {
        var data = new Dictionary<string, dynamic>();
        var dset = Responses.Select(r => r.Data).FirstOrDefault(d => d != null && d.Name == module);
        if (dset == null)
            return data;

        foreach (var row in SharedUtils.GetMetadataTable(dset).Rows)
            data[row[0]?.ToString() ?? ""] = row[1]?.ToString();
        data[nameof(MfaResult)] = SharedUtils.GetMfaResult(dset, this["DocumentName"]);
        return data;
    }

    public RUDataTable GetTable(string extension, string tableName)
    {
        var dset = Responses.Select(r => r.Data).FirstOrDefault(d => d != null && d.Name == extension);
        return dset != null && dset.Tables.TryGetValue(tableName, out var table) ? table : null;
    }
}
