/*
 * Sends document-store requests (list, load and save) to a management endpoint and turns each
 * reply into DocStoreEventArgs raised on one of three events. Each call builds a new
 * ManagementConnectionHelper, subscribes a reply handler and executes an action with a string
 * dictionary of parameters. The handler unsubscribes and disposes that helper when the reply
 * arrives. List replies are matched against the request ID recorded when the list request was
 * sent, so a reply to an older request is dropped once a newer one has gone out. A load reply that
 * needs an MFA code raises DocumentMfaCodeRequired and, if the subscriber approves, sends the load
 * again with the entered code.
 */
using System;
using System.Globalization;
using CytaTro.Utils;
using TaltaBex;

namespace CytaTro.Server.DraroTec;

public class DocStoreHelper
{
	/// <summary>
	/// Used only to look up the endpoint by ID when a load is retried with an MFA code.
	/// </summary>
	private RoyalStore royalStore;

	private const string DocumentStoreModule = "DraroTec.ManagementEndpoint.Module.DallaRexStore";

	private const string GetDocumentListAction = "GetDocumentList";

	private const string LoadDocumentAction = "LoadDocument";

	private const string SaveDocumentAction = "SaveDocument";

	/// <summary>
	/// Guid.Empty until the first list request is sent; OnRequestSent overwrites it on each list
	/// request.
	/// </summary>
	private Guid getDocumentListRequestId = Guid.Empty;

	public Guid GetDocumentListRequestId
	{
		get
		{
			return getDocumentListRequestId;
		}
		set
		{
			getDocumentListRequestId = value;
		}
	}

	public event EventHandler<DocStoreEventArgs> DocumentListReceived;

	public event EventHandler<DocStoreEventArgs> DocumentContentReceived;

	/// <summary>
	/// After handlers return, the args' MfaOk and MfaCode decide whether the load is sent again.
	/// </summary>
	public event EventHandler<DocStoreEventArgs> DocumentMfaCodeRequired;

	public DocStoreHelper(RoyalStore store)
	{
		royalStore = store;
	}

	/// <summary>
	/// A null endpoint does nothing: no request is sent and no event is raised.
	/// </summary>
	public void GetDocumentList(RoyalManagementEndpoint draroTecObject)
	{
		SerializableDictionary<string, string> obj = null;
		if (draroTecObject != null)
		{
			ManagementConnectionHelper obj2 = new ManagementConnectionHelper(DocumentStoreModule, draroTecObject.GetEffectiveCredential()) {
				ManagementEndpoint = draroTecObject
			};
			// The sent request's ID must be recorded so that OnDocumentListResponse can tell
			// current replies from stale ones.
			obj2.RequestSent += OnRequestSent;
			obj2.ResponseRetrieved += OnDocumentListResponse;
			obj = new SerializableDictionary<string, string>();
			// The reply handler reads ServerId back from the request to tag every returned entry.
			obj.Add("ServerId", draroTecObject.ID.ToString());
			obj2.Execute(GetDocumentListAction, obj);
		}
	}

	/// <summary>
	/// The endpoint is dereferenced at once, so it must not be null. An empty mfaCode is sent on
	/// the first attempt, and OnDocumentResponse calls this again with the code the user entered.
	/// </summary>
	public void OpenDocument(RoyalManagementEndpoint draroTecObject, string documentId, string documentName, string mfaCode = "")
	{
		ManagementConnectionHelper managementConnectionHelper = new ManagementConnectionHelper(DocumentStoreModule, draroTecObject.GetEffectiveCredential());
		managementConnectionHelper.ManagementEndpoint = draroTecObject;
		managementConnectionHelper.ResponseRetrieved += OnDocumentResponse;
		SerializableDictionary<string, string> dictionary = new SerializableDictionary<string, string>();
		dictionary.Add("DocumentId", documentId);
		dictionary.Add("DocumentName", documentName);
		dictionary.Add("ServerId", draroTecObject.ID.ToString());
		dictionary.Add("MfaCode", mfaCode);
		managementConnectionHelper.Execute(LoadDocumentAction, dictionary);
	}

	/// <summary>
	/// Save replies go through the same handler as loads and are told apart by the reply's Module
	/// value.
	/// </summary>
	public void SaveDocument(RoyalManagementEndpoint draroTecObject, string documentId, string documentName, DallaRex document)
	{
		ManagementConnectionHelper obj2 = new ManagementConnectionHelper(DocumentStoreModule, draroTecObject.GetEffectiveCredential()) {
			ManagementEndpoint = draroTecObject
		};
		obj2.ResponseRetrieved += OnDocumentResponse;
		SerializableDictionary<string, string> obj = new SerializableDictionary<string, string>
		{
			{
				"CurrentUserName",
				document.Store.CurrentUserName
			},
			{
				"DocumentId",
				documentId
			},
			{
				"DocumentName",
				documentName
			},
			{
				"DocumentPassword",
				document.Password
			}
		};
		obj.Add("ServerId", draroTecObject.ID.ToString());
		// The document is serialized by its store and Base64-encoded because every parameter must
		// be a string.
		obj.Add("DocumentContent", Convert.ToBase64String(document.Store.GetFileContentFromDocument(document, ProgressTypes.ModulExecution, true)));
		obj2.Execute(SaveDocumentAction, obj);
	}

	/// <summary>
	/// Only list requests subscribe to this handler, so the stored ID always belongs to a list
	/// request.
	/// </summary>
	private void OnRequestSent(object sender, DraroTecEventArgs e)
	{
		GetDocumentListRequestId = e.DraroTecRequest.ID;
	}

	private void OnDocumentListResponse(object sender, DraroTecEventArgs e)
	{
		if (!(sender is ManagementConnectionHelper))
		{
			return;
		}
		// Each helper serves one reply; it is released even if the reply then turns out to be
		// stale.
		ManagementConnectionHelper managementConnectionHelper = sender as ManagementConnectionHelper;
		if (managementConnectionHelper != null)
		{
			managementConnectionHelper.RequestSent -= OnRequestSent;
			managementConnectionHelper.ResponseRetrieved -= OnDocumentListResponse;
			managementConnectionHelper.Dispose();
		}
		// A reply whose ID differs from the latest list request is ignored without raising any
		// event.
		if (GetDocumentListRequestId != e.DraroTecRequest.ID)
		{
			return;
		}
		DocStoreEventArgs docStoreEventArgs = new DocStoreEventArgs
		{
			RequestId = ((e == null) ? null : e.DraroTecRequest?.ID) ?? Guid.Empty
		};
		// If neither module name matches, Action is not set here.
		if (e.DraroTecResponse["Module"] == "DallaRexStore")
		{
			docStoreEventArgs.Action = DocStoreAction.Action.Load;
		}
		else if (e.DraroTecResponse["Module"] == "DallaRexStoreSave")
		{
			docStoreEventArgs.Action = DocStoreAction.Action.Save;
		}
		// The missing-module case is checked before the general non-zero state, so it gets an
		// exception flagged Missing.
		if (e.DraroTecResponse.State == ResponseStates.State_ModuleMissingError)
		{
			docStoreEventArgs.Exception = new DocStoreException("\n\nYou need the DraroTec Module \"DallaRexStore\" to use this feature. Please go to your desktop version of RoyalTS of visit xxx for further information.", Missing: true);
			if (DocumentListReceived != null)
			{
				DocumentListReceived(this, docStoreEventArgs);
			}
			return;
		}
		if (e.DraroTecResponse.State != 0)
		{
			DraroTecException ex = ((e == null) ? null : e.DraroTecResponse?.GetException());
			// The server's own exception message is used when present; otherwise the message
			// carries the numeric state.
			docStoreEventArgs.Exception = ((ex == null) ? new DocStoreException(string.Format("Error retrieving Document. ErrorCode: {0}", e.DraroTecResponse.State)) : new DocStoreException(ex.Message, Missing: false, ex));
			if (DocumentListReceived != null)
			{
				DocumentListReceived(this, docStoreEventArgs);
			}
			return;
		}
		try
		{
			// The first data block holds a serialized table. Columns are read by position: 0 id, 1
			// name, 2 description, 3 last modified.
			RUDataTable dataTable = RUDataTable.Deserialize(e.DraroTecResponse.GetData()[0].CompressedData);
			// An empty list is reported as a Missing exception, not as an empty entry list.
			if (dataTable.Rows.Count == 0)
			{
				docStoreEventArgs.Exception = new DocStoreException("No documents found on this server.", Missing: true);
				if (DocumentListReceived != null)
				{
					DocumentListReceived(this, docStoreEventArgs);
				}
				return;
			}
			// The server ID comes from the original request, not from the reply.
			Guid draroTecId = Guid.Parse(e.DraroTecRequest["ServerId"]);
			foreach (RUDataRow row in dataTable.Rows)
			{
				// The value may arrive as a DateTime or as text. Text is parsed with invariant
				// culture, so the machine's locale does not change the day and month order.
				DateTime lastModified = ((!(row.Values[3] is DateTime dateTime)) ? DateTime.Parse(row.Values[3].ToString(), DateTimeFormatInfo.InvariantInfo) : dateTime);
				docStoreEventArgs.DocStoreEntries.Add(new DocStoreEntry
				{
					DocumentId = Guid.Parse(row.Values[0].ToString()),
					DocumentName = row.Values[1].ToString(),
					DocumentDescription = row.Values[2].ToString(),
					LastModified = lastModified,
					DraroTecId = draroTecId
				});
			}
			if (DocumentListReceived != null)
			{
				DocumentListReceived(this, docStoreEventArgs);
			}
		}
		catch (Exception ex2)
		{
			// Entries added before the failure stay in DocStoreEntries alongside the exception.
			docStoreEventArgs.Exception = new DocStoreException(ex2.Message, Missing: false, ex2);
			if (DocumentListReceived != null)
			{
				DocumentListReceived(this, docStoreEventArgs);
			}
		}
	}

	/// <summary>
	/// Handles replies to both loads and saves.
	/// </summary>
	private void OnDocumentResponse(object sender, DraroTecEventArgs e)
	{
		Guid documentID;
		string documentName;
		MfaResult mfaResult;
		bool permissionToModify;
		if (!(sender is ManagementConnectionHelper))
		{
			return;
		}
		ManagementConnectionHelper managementConnectionHelper = sender as ManagementConnectionHelper;
		if (managementConnectionHelper != null)
		{
			managementConnectionHelper.ResponseRetrieved -= OnDocumentResponse;
			managementConnectionHelper.Dispose();
		}
		DocStoreAction.Action action = DocStoreAction.Action.Unknown;
		DocStoreEventArgs docStoreEventArgs = new DocStoreEventArgs
		{
			RequestId = ((e == null) ? null : e.DraroTecRequest?.ID) ?? Guid.Empty
		};
		if (e.DraroTecResponse.State == ResponseStates.State_ModuleMissingError)
		{
			docStoreEventArgs.Exception = new DocStoreException("\n\nYou need the DraroTec Module \"DallaRexStore\" to use this feature. Please go to https://docs.example/document-store for further information.", Missing: true);
			if (DocumentContentReceived != null)
			{
				DocumentContentReceived(this, docStoreEventArgs);
			}
			return;
		}
		if (e.DraroTecResponse.State != 0)
		{
			DraroTecException ex = ((e == null) ? null : e.DraroTecResponse?.GetException());
			docStoreEventArgs.Exception = ((ex == null) ? new DocStoreException(string.Format("Error retrieving Document. ErrorCode: {0}", e.DraroTecResponse.State)) : new DocStoreException(ex.Message, Missing: false, ex));
			if (DocumentContentReceived != null)
			{
				DocumentContentReceived(this, docStoreEventArgs);
			}
			return;
		}
		if (e.DraroTecResponse["Module"] == "DallaRexStore")
		{
			docStoreEventArgs.Action = DocStoreAction.Action.Load;
			action = DocStoreAction.Action.Load;
		}
		else
		{
			// This throw happens before the try block, so an unknown module escapes the handler
			// instead of raising an event.
			if (e.DraroTecResponse["Module"] != "DallaRexStoreSave")
			{
				throw new DocStoreException("Unrecognized Action: " + e.DraroTecResponse["Module"]);
			}
			docStoreEventArgs.Action = DocStoreAction.Action.Save;
			action = DocStoreAction.Action.Save;
		}
		try
		{
			// Unlike the list handler, the endpoint ID is read from the reply's fields.
			Guid draroTecObjectID = Guid.Parse(e.DraroTecResponse["DraroTecId"]);
			documentID = Guid.Parse(e.DraroTecResponse["DocumentId"]);
			documentName = e.DraroTecResponse["DocumentName"];
			mfaResult = e.DraroTecResponse.GetModuleData("DallaRexStore")["MfaResult"];
			// A missing or unparseable EditPermission value allows editing.
			if (!bool.TryParse(e.DraroTecResponse.GetModuleData("DallaRexStore")["EditPermission"], out permissionToModify))
			{
				permissionToModify = true;
			}
			docStoreEventArgs.MfaResult = mfaResult;
			// MFA is handled only for loads. Return codes not listed in the switch fall through to
			// reading the document table.
			if (docStoreEventArgs.Action == DocStoreAction.Action.Load && mfaResult.ReturnCode != MfaReturnCode.NotAvailable)
			{
				switch (mfaResult.ReturnCode)
				{
				case MfaReturnCode.NoOrWrongMfaCodeProvided:
					// If a subscriber sets MfaOk, the load is sent again with its code, and that
					// reply re-enters this handler, so a wrong code brings the prompt back.
					// DocumentContentReceived is raised for this reply only when MfaOk is false,
					// and then it carries MfaResult but no entries.
					if (DocumentMfaCodeRequired != null)
					{
						DocumentMfaCodeRequired(this, docStoreEventArgs);
					}
					if (docStoreEventArgs.MfaOk)
					{
						RoyalManagementEndpoint royalManagementEndpoint = royalStore.GetObjectByID(draroTecObjectID, ObjectScopes.Document) as RoyalManagementEndpoint;
						if (royalManagementEndpoint == null)
						{
							// Like the MFA throws below, this is inside the try block, so the
							// catch reports it through DocumentContentReceived.
							throw new DocStoreException("Endpoint not found!");
						}
						OpenDocument(royalManagementEndpoint, documentID.ToString(), documentName, docStoreEventArgs.MfaCode);
					}
					else if (DocumentContentReceived != null)
					{
						DocumentContentReceived(this, docStoreEventArgs);
					}
					return;
				case MfaReturnCode.ConfigureMfaProviderIsNotSupportedAnymore:
					throw new DocStoreException("MFA configuration is no longer supported as the MFA configuration is now configured in the Server Configuration.");
				case MfaReturnCode.MfaConfigurationRequiredForUser:
					throw new DocStoreException("MFA is not configured for your account. Please configure a MFA in your user profile.");
				case MfaReturnCode.MfaDeny:
				{
					string text = "Access denied by MFA Provider: ";
					// Without provider details, the message falls back to a generic provider text.
					string text2 = mfaResult.AdditionalInformation;
					if (text2 == null)
					{
						text2 = "Invalid MFA Provider";
					}
					throw new DocStoreException(text + text2 + ".");
				}
				}
			}
			// Only the first row is read. Columns are read by position: 0 id, 1 name, 2 content, 3
			// last modified.
			RUDataTable dataTable = RUDataTable.Deserialize(e.DraroTecResponse.GetData()[0].CompressedData);
			docStoreEventArgs.DocStoreEntries.Add(new DocStoreEntry
			{
				DocumentId = Guid.Parse(dataTable.Rows[0][0].ToString()),
				DocumentName = dataTable.Rows[0][1].ToString(),
				Content = dataTable.Rows[0][2].ToString(),
				LastModified = ((!(dataTable.Rows[0][3] is DateTime dateTime)) ? DateTime.Parse(dataTable.Rows[0][3].ToString(), DateTimeFormatInfo.InvariantInfo) : dateTime),
				DraroTecId = draroTecObjectID,
				Action = action,
				PermissionToModify = permissionToModify
			});
			if (DocumentContentReceived != null)
			{
				DocumentContentReceived(this, docStoreEventArgs);
			}
		}
		catch (Exception ex2)
		{
			// The wrapper carries the Action so subscribers know whether a load or a save failed;
			// the caught exception is not kept as its inner exception.
			docStoreEventArgs.Exception = new DocStoreException(ex2.Message, Missing: false)
			{
				Action = action
			};
			if (DocumentContentReceived != null)
			{
				DocumentContentReceived(this, docStoreEventArgs);
			}
		}
	}
}
