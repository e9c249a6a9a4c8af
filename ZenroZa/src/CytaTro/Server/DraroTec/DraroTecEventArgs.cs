/*
 * Carries a request, its response or both between the dispatcher and event handlers, along with
 * the reply text that a local handler sets. The derived properties read the response state, the
 * module and command names, and a return code. The return code comes from the metadata table of
 * the first response's data set. When there is no response or no metadata, ResultCode is 0 and
 * ToBool is false.
 */
namespace CytaTro.Server.DraroTec;
using System;
using CytaTro.Utils;

public class DraroTecEventArgs : EventArgs
{

    public DraroTecRequest DraroTecRequest
    {
        get { return request; }
        set { request = value; }
    }

    private DraroTecRequest request;

    public DraroTecResponse DraroTecResponse
    {
        get { return response; }
        set { response = value; }
    }
    private DraroTecResponse response;

    /// <summary>
    /// Used for RequestSent and local execution, so Response stays null.
    /// </summary>
    public DraroTecEventArgs(DraroTecRequest request)
    {
        this.DraroTecRequest = request;
    }

    public DraroTecEventArgs(DraroTecResponse response)
    {
        this.DraroTecResponse = response;
    }

    public DraroTecEventArgs(DraroTecRequest request, DraroTecResponse response)
    {
        this.DraroTecRequest = request;
        this.DraroTecResponse = response;
    }

    /// <summary>
    /// Set by the ExecuteLocally handler and returned as the reply text. It stays null if the
    /// handler leaves it unset.
    /// </summary>
    public string LocalExecutionResult
    {
        get { return localExecutionResult; }
        set { localExecutionResult = value; }
    }
    private string localExecutionResult;

    /// <summary>
    /// A null response reports State_Uninitialized instead of throwing.
    /// </summary>
    public ResponseStates ResponseState => DraroTecResponse != null ? DraroTecResponse.State : ResponseStates.State_Uninitialized;

    public string ModuleName => DraroTecRequest?.ManagementModuleID;

    public string CommandName => DraroTecRequest?.RequestCommand;

    public int ResultCode => int.TryParse(GetMetaDataValue(SharedUtils.METADATA_RETURNCODE), out var code) ? code : 0;

    private RUDataTable resultTable;

    public RUDataTable GetRUDataTable()
    {
        // The merged table is built on the first call and cached. Replacing DraroTecResponse later
        // does not rebuild it.
        return resultTable ??= SharedUtils.GetMergedResultTables(DraroTecResponse);
    }

    public bool ToBool()
    {
        var value = GetMetaDataValue(SharedUtils.METADATA_RETURNCODE);
        // "True" gives true, "5" gives true, and "0" or "abc" gives false.
        return bool.TryParse(value, out var flag) ? flag : long.TryParse(value, out var number) && number != 0;
    }

    private string GetMetaDataValue(string key)
    {
        // Only the first response is consulted. A null or empty Responses list yields null.
        var dset = DraroTecResponse?.Responses?.Count > 0 ? DraroTecResponse.Responses[0].Data : null;
        return dset != null && dset.Tables.ContainsKey(SharedUtils.DATATABLE_METADATA) ? SharedUtils.GetMetaDataTableValue(dset, key) : null;
    }

    public static string GetResponseStateMessage(ResponseStates state)
    {
        return state.ToString();
    }

    public static string GetHostResponseMessage(int resultCode)
    {
        // The code is read as a Win32 error code, and the system's message text for it is
        // returned.
        return new System.ComponentModel.Win32Exception(resultCode).Message;
    }
}
