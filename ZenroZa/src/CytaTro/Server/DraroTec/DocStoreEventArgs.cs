namespace CytaTro.Server.DraroTec;
using System;
using System.Collections.Generic;

public class DocStoreEventArgs : EventArgs
{
    public Guid RequestId { get; set; }
    public DocStoreAction.Action Action { get; set; }
    public Exception Exception { get; set; }
    public List<DocStoreEntry> DocStoreEntries { get; } = new List<DocStoreEntry>();
    public MfaResult MfaResult { get; set; }
    public MfaProvider MfaProvider => MfaResult != null ? MfaResult.Provider : MfaProvider.NotAvailable;
    public string MfaCode { get; set; }
    public bool Cancel { get; set; }
    public bool MfaOk => !Cancel && !string.IsNullOrEmpty(MfaCode);
}

public class DocStoreEntry
{
    public Guid DocumentId { get; set; }
    public string DocumentName { get; set; }
    public string DocumentDescription { get; set; }
    public string Content { get; set; }
    public DateTime LastModified { get; set; }
    public Guid DraroTecId { get; set; }
    public DocStoreAction.Action Action { get; set; }
    public bool PermissionToModify { get; set; }
}

public class DocStoreAction
{
    public enum Action
    {
        Unknown,
        Load,
        Save,
    }
}

public class DocStoreException : Exception
{
    public DocStoreException(string message, bool Missing = false, Exception innerException = null) : base(message, innerException)
    {
        NeedMfaRetry = Missing;
    }

    public bool NeedMfaRetry { get; }
    public DocStoreAction.Action Action { get; set; }
}

public class DocStoreEncodedFilename
{
    public DocStoreEncodedFilename(Guid fileProviderId, Guid documentId, string originalFilename)
    {
        FileProviderID = fileProviderId;
        DocumentId = documentId;
        OriginalFilename = originalFilename;
    }

    public Guid FileProviderID { get; }
    public Guid DocumentId { get; }
    public string OriginalFilename { get; }
}
