namespace CytaTro.Server.DraroTec;
using System;

public class DraroTecEventArgs : EventArgs
{

    public DraroTecRequest Request
    {
        get { return request; }
        set { request = value; }
    }

    private DraroTecRequest request;

    public DraroTecResponse Response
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
        this.Request = request;
    }

    public DraroTecEventArgs(DraroTecResponse response)
    {
        this.Response = response;
    }

    public DraroTecEventArgs(DraroTecRequest request, DraroTecResponse response)
    {
        this.Request = request;
        this.Response = response;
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
}
