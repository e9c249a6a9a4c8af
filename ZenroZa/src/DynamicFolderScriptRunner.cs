using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CytaTro.Server.DraroTec;
using CytaTro.Utils;
using TaltaBex;
using TaltaBex.Utils;
using QuasaVan;
using QuasaVan.Document;
using Xamarin.Forms;
using MelteNex.XF.Services;
using MelteNex.XF.Helpers;

/// <summary>
/// Helper for evaluations that affect dynamic folders
/// </summary>
internal class DynamicFolderScriptRunner
{
	#region Private members

	private readonly RoyalStore royalStore;

	// Dynamic folders may still be loading afterwards. Active script execution can be canceled via its CancellationTokenSource.
	private readonly ConcurrentDictionary<Guid, CancellationTokenSource> cancellablesDynamicFolders = new ConcurrentDictionary<Guid, CancellationTokenSource>();

	/// <summary>
	/// Every management connection opened here uses this module.
	/// </summary>
	private const string scriptRoyalPsModule = "DraroTec.ManagementEndpoint.Module.Script";

	private const string scriptExecuteDynamicFolderScriptFunction = "ExecuteDynamicFolderScript";

	private const string scriptExecuteDynamicCredentialScriptFunction = "ExecuteDynamicCredentialScript";

	private const string executeScriptParameterObjectId = "ObjectId";

	private const string executeScriptParameterDynamicCredentialId = "DynamicCredentialId";

	private const string executeDynamicFolderScriptParameterScriptInterpreter = "ScriptInterpreter";

	private const string executeDynamicFolderScriptParameterScriptContent = "ScriptContent";

	#endregion

	#region Constructor

	/// <summary>
	/// Initialisation of an instance
	/// </summary>
	/// <param name="store">Store where dynamic folder is attached to</param>
	public DynamicFolderScriptRunner(RoyalStore store)
	{
		// The store is used only to look up the objects named in server replies.
		royalStore = store;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Clears a dynamic folder unless it is loading
	/// </summary>
	/// <param name="folder">Dynamic folder object which should be cleared</param>
	public void ClearFolderIfNotLoading(RoyalDynamicFolder folder)
	{
		// Abort if folder is loading or must not be cleared
		if (folder is null || folder.IsLoading || folder.IsReadOnlyLocked())
		{
			// A loading folder is kept as is, so a running load is not emptied underneath it.
			return;
		}

		folder.ClearDynamicFolder();
	}

	/// <summary>
	/// Load dynamic folders and wait for finish
	/// </summary>
	/// <param name="folders">A list of folders to load</param>
	public async Task LoadDynamicFolders(IEnumerable<RoyalDynamicFolder> folders)
	{
		// Folders load one after another, never in parallel.
		foreach (var f in folders)
		{
			try
			{
				await LoadDynamicFolder(f);
			}
			catch
			{
				// Failures of a single folder don't stop loading the others
			}
		}
	}

	/// <summary>
	/// Loads a dynamic folder by executing its script and rendering the result
	/// </summary>
	/// <param name="folder">Dynamic folder object which should be loaded</param>
	public async Task LoadDynamicFolder(RoyalDynamicFolder folder)
	{
		// Abort if folder is already loading or must not be loaded
		if (folder is null || folder.IsLoading || folder.IsReadOnlyLocked() || folder.IsHidePasswordsLocked())
		{
			return;
		}

		try
		{
			// The flag blocks a second load of the same folder while this one runs. The finally
			// resets it even when the script or rendering throws.
			folder.IsLoading = true;

			QuasaVanDocument content = await ExecuteFolderScript(folder);

			// Render folder content on the UI thread
			await Device.InvokeOnMainThreadAsync(() => RenderDynamicFolder(folder, content));
		}
		finally
		{
			folder.IsLoading = false;
		}
	}

	/// <summary>
	/// Aborts the script execution of all dynamic folders in a list
	/// </summary>
	/// <param name="objects">Objects whose dynamic folders shall be stopped</param>
	public void RefreshFolders(List<RoyalBase> objects)
	{
		// A null or empty list does nothing.
		if (objects is null || objects.Count == 0)
		{
			return;
		}

		foreach (RoyalBase obj in objects)
		{
			// Objects that are not dynamic folders are skipped.
			RoyalDynamicFolder folder = obj as RoyalDynamicFolder;
			if (folder != null)
			{
				CancelFolderScript(folder);
			}
		}
	}

	/// <summary>
	/// Abort loading a dynamic folder
	/// </summary>
	/// <param name="folder">Folder that is loading</param>
	/// <returns>True if loading was aborted successfully</returns>
	public bool CancelFolderScript(RoyalDynamicFolder folder)
	{
		// The flag is cleared even when no script is registered, so LoadDynamicFolder can be
		// started again right away.
		folder.IsLoading = false;

		// The entry is removed before cancelling, so a second call for the same folder returns
		// false instead of cancelling twice.
		if (cancellablesDynamicFolders.TryRemove(folder.ID, out CancellationTokenSource folders))
		{
			// The token is checked once the server call has returned, so the cancelled script's
			// answer is discarded rather than rendered.
			folders.Cancel();

			return true;
		}

		return false;
	}

	#endregion

	#region Private methods

	#region Helper methods

	/// <summary>
	/// Execute the script rendering a dynamic folder
	/// </summary>
	/// <param name="folder">Dynamic folder to render</param>
	private async Task<QuasaVanDocument> ExecuteFolderScript(RoyalDynamicFolder folder)
	{
		string scriptInterpreter = folder.ScriptInterpreter;

		// ToLower makes the check case-insensitive, so "Server" also selects server mode.
		bool useServer = scriptInterpreter.ToLower() == "server";

		// If script interpreter is not set to "server" there must be a DraroTec object in store
		if (!useServer && !folder.HasManagementEndpoint)
		{
			AppLog.Log(ThreadPrefix.Get() + "DYN-SCRIPT-ERR: '" + scriptInterpreter + "' is not a valid script interpreter and there is no DraroTec object attached to this folder!",
				StringResources.Lookup(67755), StringResources.Lookup(67809), RoyalLogEntry.Severities.Error, folder, null);

			throw new ScriptInterpreterInvalidException { ScriptInterpreter = scriptInterpreter, DynamicFolder = folder };
		}

		var cancellationToken = new CancellationTokenSource();
		// This replaces any earlier source stored for the same folder ID. Cancelling after this
		// point only signals the newest run.
		cancellablesDynamicFolders[folder.ID] = cancellationToken;

		try
		{
			// Determine which user credentials to use 
			CredentialInfo credInfo = await folder.GetEffectiveCredential(false, string.Empty, false);

			// A declined credential prompt aborts as a cancellation; the finally still removes the
			// token.
			if (credInfo.Canceled)
			{
				throw new OperationCanceledException();
			}

			// Resolve tokens in the dynamic folder's script
			string scriptContent = folder.ScriptContent;
			// A null script becomes empty and skips token resolution.
			if (scriptContent is null)
			{
				scriptContent = string.Empty;
			}
			else
			{
				scriptContent = scriptContent.ResolveTokens(folder, credInfo, folder, credInfo, null, null, null, null, null);
			}

			RoyalManagementEndpoint managementEndpoint = ResolveManagementEndpoint(folder);

			// If script interpreter is not set to "server" the server object must be available
			if (!useServer && (managementEndpoint is null))
			{
				AppLog.Log("DYN-SCRIPT-ERR: DraroTec cannot be found to interpret script, however it's required since ScriptInterpreter is not set to 'server'",
					string.Empty, StringResources.Lookup(67809), RoyalLogEntry.Severities.Warning, folder, null);

				throw new DraroTecNotFoundException();
			}

			// Track usage information
			AnalyticsService.Get().TrackEvent("Dynamic folder", "Script execution", scriptInterpreter, "Server", managementEndpoint is null ? "not found" : "found");

			// A resolved endpoint always wins, even for the "server" interpreter. The interpreter
			// string is passed on to the server unchanged.
			if (managementEndpoint != null)
			{
				return await ExecuteDraroTecFolderScript(managementEndpoint, folder, scriptInterpreter, scriptContent, cancellationToken.Token);
			}
			// Only reachable when the interpreter is "server" and no endpoint resolved. Nothing is
			// executed: the token-resolved script text itself is parsed as the folder's JSON.
			return RenderDynamicFolder(folder, scriptContent);
		}
		finally
		{
			// This runs on success, failure and cancellation alike. Once the script is done,
			// CancelFolderScript finds no entry and returns false.
			cancellablesDynamicFolders.TryRemove(folder.ID, out var _);
		}
	}

	/// <summary>
	/// Evaluate result of executed dynamic folder script
	/// </summary>
	/// <param name="folder">Dynamic folder powered by script</param>
	/// <param name="content">JSON serialized folder content</param>
	private void RenderDynamicFolder(RoyalDynamicFolder folder, QuasaVanDocument content)
	{
		Dictionary<string, Guid> childFolderGuids = null;
		try
		{
			// A failure while collecting child GUIDs is ignored, and the import then runs with a
			// null map.
			childFolderGuids = ExternalIdMapping.Get(folder);
		}
		catch
		{
		}
		try
		{
			// Clear dynamic folder before recreating its objects
			folder.ClearDynamicFolder();

			// Deserialize content of dynamic folder
			ImportDynamicFolderContent(folder, childFolderGuids, content);
		}
		catch (Exception ex)
		{
			AppLog.Log("DYN-SCRIPT-ERR: Couldn't parse dynamic folder from JSON!",
				string.Empty, StringResources.Lookup(69985), RoyalLogEntry.Severities.Error, folder, ex);

			// The importer catches its own errors, so this mostly reports a failed clear or
			// missing content.
			throw new CouldntRefreshFolderException(ex);
		}
	}
	/// <summary>
	/// Returns the management endpoint configured for a dynamic folder, if it has one.
	/// </summary>
	private RoyalManagementEndpoint ResolveManagementEndpoint(RoyalDynamicFolder folder)
	{
		// Is managementEndpoint (via property of object or the store itself) enabled?
		bool hasManagementEndpoint = folder.HasManagementEndpoint;
		if (hasManagementEndpoint)
		{
			// Check if a ManagementEndpointID is configured
			if (folder.ManagementEndpointID != Guid.Empty)
			{
				var store = folder.Store;
				// A folder without a store gets no endpoint. An object of another type also gives
				// null through the cast.
				var retObject = store == null ? null : store.GetObjectByID(folder.ManagementEndpointID);
				return retObject as RoyalManagementEndpoint;
			}
		}

		return null;
	}

	#endregion

	#region Helper methods for dynamic credentials

	/// <summary>
	/// Execute the script rendering a dynamic credential
	/// </summary>
	/// <param name="credential">Dynamic credential to render</param>
	/// <param name="dataSource">Object providing token data</param>
	public async Task<CredentialInfo> ExecuteCredentialScriptAsync(RoyalDynamicCredential credential, RoyalBase dataSource)
	{
		if (credential is null)
		{
			// A null credential yields a cancelled result with an empty ID, not an exception.
			return new CredentialInfo(Guid.Empty, true);
		}

		// Get associated dynamic folder
		RoyalDynamicFolder folder = credential.GetContainingDynamicFolder();
		if (folder is null || folder.IsLoading)
		{
			// A folder that is still loading yields a cancelled result instead of waiting for the
			// load.
			return new CredentialInfo(credential.ID, true);
		}

		string scriptInterpreter = folder.DynamicCredentialScriptInterpreter;

		bool useServer = scriptInterpreter.ToLower() == "server";

		// If script interpreter is not set to "server" there must be a DraroTec object in store
		if (!useServer && !folder.HasManagementEndpoint)
		{
			AppLog.Log(ThreadPrefix.Get() + "DYN-SCRIPT-ERR: '" + scriptInterpreter + "' is not a valid script interpreter and there is no DraroTec object attached to this folder!",
				StringResources.Lookup(68409), StringResources.Lookup(68479), RoyalLogEntry.Severities.Error, folder, null);

			throw new ScriptInterpreterInvalidException { ScriptInterpreter = scriptInterpreter, DynamicFolder = folder };
		}

		var cancellationToken = new CancellationTokenSource();
		// The token is stored under the credential's ID, not the folder's. Passing the folder to
		// CancelFolderScript does not reach this entry.
		cancellablesDynamicFolders[credential.ID] = cancellationToken;

		try
		{
			// Determine which user credentials to use			
			CredentialInfo info = await folder.GetEffectiveCredential(false, string.Empty, false);

			if (info.Canceled)
			{
				throw new OperationCanceledException();
			}

			// Execute script
			string scriptContent = folder.DynamicCredentialScriptContent;
			if (scriptContent is null)
			{
				scriptContent = string.Empty;
			}
			else
			{
				scriptContent = ResolveTokens(scriptContent, folder, credential, dataSource, info);
			}

			RoyalManagementEndpoint managementEndpoint = ResolveManagementEndpoint(folder);

			// If script interpreter is not set to "server" the server object must be available
			if (!useServer && (managementEndpoint is null))
			{
				AppLog.Log("DYN-SCRIPT-ERR: DraroTec cannot be found to interpret script, however it's required since ScriptInterpreter is not set to 'server'",
					string.Empty, StringResources.Lookup(68479), RoyalLogEntry.Severities.Warning, folder, null);

				throw new DraroTecNotFoundException();
			}

			// Track usage information
			AnalyticsService.Get().TrackEvent("Dynamic credential", "Script execution", scriptInterpreter, "Token data", managementEndpoint is null ? "not found" : "found");

			if (managementEndpoint != null)
			{
				return await ExecuteDraroTecCredentialScript(managementEndpoint, folder, credential, scriptInterpreter, scriptContent, cancellationToken.Token);
			}
			// Same as the folder path: with no endpoint, the resolved script text is parsed
			// directly as the credential JSON.
			return RenderDynamicCredential(credential, scriptContent);
		}
		finally
		{
			cancellablesDynamicFolders.TryRemove(credential.ID, out CancellationTokenSource _);
		}
	}

	private async Task<DraroTecEventArgs> Send(RoyalManagementEndpoint managementEndpoint, string prefix, SerializableDictionary<string, string> data, CancellationToken cancellationToken = default)
	{
		using (var managementConn = GetManagementConnectionHelper(managementEndpoint))
		{
			// The handler is attached only for this call, so failovers are logged per request.
			managementConn.FailoverTriggered += OnFailover;

			// Only the last attempt of a failover chain reaches ResponseRetrieved.
			var reply = new TaskCompletionSource<DraroTecEventArgs>();
			managementConn.ResponseRetrieved += (sender, e) => reply.TrySetResult(e);

			await managementConn.Execute(prefix, data, 0, 0, false, false, "", 0);
			var result = await reply.Task;

			managementConn.FailoverTriggered -= OnFailover;

			return result;
		}
	}

	private ManagementConnectionHelper GetManagementConnectionHelper(RoyalManagementEndpoint managementEndpoint)
	{
		var userCred = managementEndpoint.GetEffectiveCredential(false, "");

		return new ManagementConnectionHelper(scriptRoyalPsModule, userCred)
		{
			ManagementEndpoint = managementEndpoint
		};
	}

	private SerializableDictionary<string, string> CreateExecuteFolderScriptParameters(RoyalDynamicFolder folder, RoyalDynamicCredential credential, string scriptInterpreter, string scriptContent)
	{
		// The script is sent encrypted; the result handlers decrypt the reply columns the same
		// way.
		string encryptedContent = ManagementConnectionHelper.SecurityInterface.Encrypt(scriptContent, true, string.Empty);
		string objectId = folder.ID.ToString();

		var ret = new SerializableDictionary<string, string>
		{
			{ executeDynamicFolderScriptParameterScriptInterpreter, scriptInterpreter },
			{ executeDynamicFolderScriptParameterScriptContent, encryptedContent },
			{ executeScriptParameterObjectId, objectId }
		};

		// Only credential scripts send DynamicCredentialId; folder scripts send just the three
		// entries above.
		if (credential != null)
		{
			ret[executeScriptParameterDynamicCredentialId] = credential.ID.ToString();
		}

		return ret;
	}

	/// <summary>
	/// Execute script using installed DraroTec
	/// </summary>
	/// <param name="managementEndpoint">DraroTec which is configured for dynamic credentials</param>
	/// <param name="folder">Dynamic folder containing the credential</param>
	/// <param name="dynamicCredential">Dynamic credential which should be executed</param>
	/// <param name="scriptInterpreter">Script interpreter passed to DraroTec</param>
	/// <param name="scriptContent">Content of the script</param>
	/// <param name="cancellationToken">Should execution of server script be cancelled?</param>
	private async Task<CredentialInfo> ExecuteDraroTecCredentialScript(RoyalManagementEndpoint managementEndpoint, RoyalDynamicFolder folder,
		RoyalDynamicCredential dynamicCredential, string scriptInterpreter, string scriptContent,
		CancellationToken cancellationToken = default)
	{
		// Execute folder's embedded Royal script on server
		var result = await Send(managementEndpoint, "DraroTec.Script", CreateExecuteFolderScriptParameters(folder, dynamicCredential, scriptInterpreter, scriptContent), cancellationToken);

		// Honour cancellation as requested
		cancellationToken.ThrowIfCancellationRequested();

		// Evaluate server's results
		return RenderDynamicCredentialFromEventArgs(result, dynamicCredential.ID);
	}

	/// <summary>
	/// Execute script using installed DraroTec
	/// </summary>
	/// <param name="managementEndpoint">DraroTec which is configured for dynamic folder</param>
	/// <param name="folder">Dynamic folder powered by script</param>
	/// <param name="scriptInterpreter">Script interpreter passed to DraroTec</param>
	/// <param name="scriptContent">Content of the script</param>
	/// <param name="cancellationToken">Should execution of server script be cancelled?</param>
	private async Task<QuasaVanDocument> ExecuteDraroTecFolderScript(RoyalManagementEndpoint managementEndpoint, RoyalDynamicFolder folder, string scriptInterpreter,
		string scriptContent, CancellationToken cancellationToken = default)
	{
		// Execute folder's embedded Royal script on server
		var result = await Send(managementEndpoint, "DraroTec.Script", CreateExecuteFolderScriptParameters(folder, null, scriptInterpreter, scriptContent), cancellationToken);

		// Honour cancellation as requested
		cancellationToken.ThrowIfCancellationRequested();

		// Evaluate server's results
		return RenderDynamicFolderFromEventArgs(result);
	}

	private void OnFailover(object sender, DraroTecEventArgs e)
	{
		// Track usage information
		AnalyticsService.Get().TrackEvent("Management endpoints", "Failed over, sudo access required", string.Empty);

		// A failover has no document object to log against, so null is passed.
		AppLog.Log(ManagementConnectionHelper.CreateFailoverMessageForLog(e), string.Empty, "Service call", RoyalLogEntry.Severities.Warning, null,
			e.DraroTecResponse.RequestException?.ToException());
	}

	/// <summary>
	/// Evaluate result of executed dynamic credential script
	/// </summary>
	/// <param name="credential">Dynamic credential powered by script</param>
	/// <param name="scriptContent">Script execution results</param>
	/// <returns>An instance of CredentialInfo filled according to script results</returns>
	private CredentialInfo RenderDynamicCredential(RoyalDynamicCredential credential, string scriptContent)
	{
		// Deserialize content of dynamic credential
		QuasaVanDynamicCredential jsonCredential;
		try
		{
			jsonCredential = DynamicCredentialParser.Parse(scriptContent);
		}
		catch (Exception e)
		{
			AppLog.Log("DYN-SCRIPT-ERR: Couldn't convert content of dynamic credential to QuasaVan!",
				string.Empty, StringResources.Lookup(68680), RoyalLogEntry.Severities.Error, credential, e);

			throw new DeserializeQuasaVanException(scriptContent, e);
		}

		// No proper content inside JSON document
		if ((jsonCredential is null) || ((DynamicCredentialUserNameReader.Read(jsonCredential) is null) && (DynamicCredentialPasswordReader.Read(jsonCredential) is null) &&
			(DynamicCredentialPrivateKeyContentReader.Read(jsonCredential) is null) && (DynamicCredentialPassphraseReader.Read(jsonCredential) is null) &&
			(DynamicCredentialPrivateKeyPathReader.Read(jsonCredential) is null)))
		{
			AppLog.Log("DYN-SCRIPT-ERR: Expected to find content for at least one value property (RappUser, RappPassword, RappDomain, RappEncryptedPassword or RappUserPrivateKey)!",
				string.Empty, StringResources.Lookup(68680), RoyalLogEntry.Severities.Error, credential, null);

			throw new WrongJsonFormatException(scriptContent);
		}

		return DynamicCredentialInfo.Get(credential, jsonCredential);
	}

	/// <summary>
	/// Evaluate result of a dynamic credential script executed on DraroTec
	/// </summary>
	/// <param name="e">DraroTec result</param>
	/// <param name="credentialId">ID of the dynamic credential the script was executed for</param>
	/// <returns>An instance of CredentialInfo filled according to server side script results</returns>
	private CredentialInfo RenderDynamicCredentialFromEventArgs(DraroTecEventArgs e, Guid credentialId)
	{
		SerializableDictionary<string, string> notificationData = e.DraroTecRequest.RequestArguments;

		// Find corresponding dynamic object in database
		Guid resultCredentialId = Guid.Parse(notificationData[executeScriptParameterDynamicCredentialId]);
		RoyalDynamicCredential credential = royalStore?.GetObjectByID(resultCredentialId) as RoyalDynamicCredential;
		// A reply naming another credential produces a cancelled CredentialInfo with an error
		// instead of an exception.
		if (credential is null || credential.ID != credentialId)
		{
			// Abort if dynamic credential is not found
			return new CredentialInfo(credentialId, true, new ArgumentException("Dynamic credential is not between objects."));
		}

		Guid dynamicFolderId = Guid.Parse(notificationData[executeScriptParameterObjectId]);
		RoyalBase resultObject = royalStore?.GetObjectByID(dynamicFolderId);

		// Abort if result of server script does not match corresponding dynamic folder
		if (!(resultObject is RoyalDynamicFolder))
		{
			// The folder ID in the reply must name a dynamic folder in this store; a missing
			// object or any other type is rejected.
			return new CredentialInfo(credentialId, true, new ArgumentException("Object ID of DraroTec does not match."));
		}

		// Abort if the answer doesn't belong to the expected command
		if (e.DraroTecRequest.RequestCommand != StringResources.Lookup(68939))
		{
			return new CredentialInfo(credentialId, true, new Exception("No data from server has been received"));
		}

		// A non-OK server state throws, unlike the mismatch checks above, which return.
		if (e.DraroTecResponse.State != ResponseStates.State_Success)
		{
			SerializableException serverException = e.DraroTecResponse.RequestException;
			throw CreateScriptFailedException(StringResources.Lookup(68776), 1, e.DraroTecResponse.TracingMessage, string.Empty,
				serverException == null ? null : serverException.ToException(), credential);
		}

		// Evaluate server result
		RUDataTable table = RUDataTable.Deserialize(e.DraroTecResponse.GetData()[0].CompressedData);
		// Row 0 holds two encrypted columns: 0 is the script output, 1 is the error text.
		string encryptedContent = table.Rows[0][0] as string;
		string decryptedContent = ManagementConnectionHelper.SecurityInterface.Decrypt(encryptedContent, true, string.Empty);
		string encryptedError = table.Rows[0][1] as string;
		string errorMessage = ManagementConnectionHelper.SecurityInterface.Decrypt(encryptedError, true, string.Empty);

		if (string.IsNullOrWhiteSpace(decryptedContent))
		{
			decryptedContent = string.Empty;
		}
		// Whitespace-only errors are turned into empty ones, so the check below treats them as no
		// error.
		if (string.IsNullOrWhiteSpace(errorMessage))
		{
			errorMessage = string.Empty;
		}

		if (string.IsNullOrEmpty(errorMessage))
		{
			return RenderDynamicCredential(credential, decryptedContent);
		}

		// A reported error wins even when output exists, and the output goes along as the
		// failure's output.
		throw CreateScriptFailedException(StringResources.Lookup(68776), 1, errorMessage, decryptedContent, null, credential);
	}

	#endregion

	#region Helper methods for dynamic folders

	/// <summary>
	/// Evaluate result of executed dynamic folder script
	/// </summary>
	/// <param name="folder">Dynamic folder powered by script</param>
	/// <param name="scriptContent">The content of the rendered folder json document</param>
	/// <returns>Document of dynamically created folder</returns>
	private QuasaVanDocument RenderDynamicFolder(RoyalDynamicFolder folder, string scriptContent)
	{
		// Clearing the flag here covers both the local and the server path, and it happens before
		// parsing, so a parse failure does not leave the folder marked as loading.
		folder.IsLoading = false;

		// Deserialize content of dynamic folder
		QuasaVanDocument jDoc;
		try
		{
			jDoc = ImportPreparation.Prepare(scriptContent, folder.Document);
		}
		catch (Exception e)
		{
			AppLog.Log("DYN-SCRIPT-ERR: Couldn't convert content of dynamic folder to QuasaVan!",
				"JSON string: " + scriptContent, StringResources.Lookup(70564), RoyalLogEntry.Severities.Error, folder, e);

			throw new DeserializeQuasaVanException(scriptContent, e);
		}

		// No proper content inside JSON document
		if (RootObjectsProvider.Get(jDoc) is null)
		{
			AppLog.Log("DYN-SCRIPT-ERR: Expected to find content for dynamic folder!",
				"JSON string: " + scriptContent, StringResources.Lookup(70564), RoyalLogEntry.Severities.Error, folder, null);

			throw new WrongJsonFormatException(scriptContent);
		}

		return jDoc;
	}

	/// <summary>
	/// Evaluate result of executed DraroTec script
	/// </summary>
	/// <param name="e">Result of the DraroTec call</param>
	/// <returns>Folder objects from server evaluation</returns>
	private QuasaVanDocument RenderDynamicFolderFromEventArgs(DraroTecEventArgs e)
	{
		// Find corresponding dynamic object in database
		Guid folderGuid = Guid.Parse(e.DraroTecRequest.RequestArguments[executeScriptParameterObjectId]);
		RoyalDynamicFolder folder = royalStore.GetObjectByID(folderGuid) as RoyalDynamicFolder;
		// The folder is looked up from the ID in the reply, not taken from the caller. A folder
		// that is no longer loading gets null here, for example after CancelFolderScript has
		// cleared IsLoading. A late server answer is therefore dropped instead of rendered.
		if (folder is null || !folder.IsLoading)
		{
			// Abort if dynamic folder is not found or not loading
			return null;
		}

		// IsLoading is cleared before the state and command checks, so a failed or rejected answer
		// still ends the loading state.
		folder.IsLoading = false;

		if (e.DraroTecResponse.State != ResponseStates.State_Success)
		{
			SerializableException serverException = e.DraroTecResponse.RequestException;
			throw CreateScriptFailedException(StringResources.Lookup(69851), 1, e.DraroTecResponse.TracingMessage, string.Empty,
				serverException == null ? null : serverException.ToException(), folder);
		}

		// Abort if the answer doesn't belong to the expected command
		if (e.DraroTecRequest.RequestCommand != StringResources.Lookup(69886))
		{
			return null;
		}

		// Evaluate server result
		RUDataTable table = RUDataTable.Deserialize(e.DraroTecResponse.GetData()[0].CompressedData);
		string encryptedContent = table.Rows[0][0] as string;
		string decryptedContent = ManagementConnectionHelper.SecurityInterface.Decrypt(encryptedContent, true, string.Empty);
		string encryptedError = table.Rows[0][1] as string;
		string errorMessage = ManagementConnectionHelper.SecurityInterface.Decrypt(encryptedError, true, string.Empty);

		if (string.IsNullOrWhiteSpace(decryptedContent))
		{
			decryptedContent = string.Empty;
		}

		// A non-blank error fails the folder even when content was returned.
		if (!string.IsNullOrWhiteSpace(errorMessage))
		{
			throw CreateScriptFailedException(StringResources.Lookup(69851), 1, errorMessage, decryptedContent, null, folder);
		}

		return RenderDynamicFolder(folder, decryptedContent);
	}

	/// <summary>
	/// Logs a failed script execution and creates the matching exception
	/// </summary>
	/// <param name="title">Title of the failure</param>
	/// <param name="exitCode">Exit code of the script</param>
	/// <param name="errorMessage">Error message reported for the script</param>
	/// <param name="output">Output of the script</param>
	/// <param name="innerException">Exception that caused the failure, if any</param>
	/// <param name="obj">Object the script was executed for</param>
	/// <returns>Exception describing the failure</returns>
	private Exception CreateScriptFailedException(string title, int exitCode, string errorMessage, string output, Exception innerException, RoyalBase obj)
	{
		// Precedence: inner exception message, then error text, then the default for empty output,
		// then the exit code. With exit code 1, output "x" and no error, the exit-code text gets
		// "1" appended.
		string message;
		if (innerException != null)
		{
			message = innerException.Message;
		}
		else if (!string.IsNullOrEmpty(errorMessage))
		{
			message = errorMessage;
		}
		else if (string.IsNullOrEmpty(output))
		{
			message = StringResources.Lookup(70508);
		}
		else if (exitCode != 0)
		{
			message = StringResources.Lookup(70467) + exitCode.ToString();
		}
		else
		{
			message = StringResources.Lookup(70495);
		}

		// The failure is logged here; callers only throw the returned exception.
		AppLog.Log(title, message, StringResources.Lookup(70317), RoyalLogEntry.Severities.Error, obj, innerException);

		return new DynamicFolderScriptFailedException(title, message, innerException);
	}

	/// <summary>
	/// Import document using RoyalTS library
	/// </summary>
	/// <param name="folder">Dynamic folder to be imported</param>
	/// <param name="childFolderGuids">Dictionary of GUIDs of any child folders</param>
	/// <param name="content">Content to import</param>
	private void ImportDynamicFolderContent(RoyalFolder folder, Dictionary<string, Guid> childFolderGuids, QuasaVanDocument content)
	{
		// Null content, such as a dropped server answer, ends up here after the caller has already
		// cleared the folder, so the folder stays empty. This raise is outside the try below, so
		// it escapes as CouldntRefreshFolderException.
		if (content is null)
		{
			throw new ArgumentNullException("Nothing to render");
		}
		try
		{
			// Don't populate dynamic folders anymore if they were deleted
			if (folder.ID == Guid.Empty || folder.Store.GetObjectByID(folder.ID) is null)
			{
				return;
			}

			// Create importer instance
			QuasaVanDocumentImporter importer = new QuasaVanDocumentImporter(content, childFolderGuids);

			// Perform import
			QuasaVanDocumentImportResult result = importer.Import(folder);

			// Inform about imported objects
			if (result != null)
			{
				trackAddedObjects(ImportedPropertyNames.Get(result));
			}
		}
		catch (Exception e)
		{
			// If something has gone wrong, inform listening parties about it
			AppLog.Log("ImportAndRegisterDynamicFolderContent imported failed! See exception object for error details.",
				string.Empty, StringResources.Lookup(70268), RoyalLogEntry.Severities.Error, folder, e);
		}
	}

	private void trackAddedObjects(IEnumerable<string> addedObjects)
	{
		if (addedObjects is null)
		{
			return;
		}
		// Each string is reported as a separate "Restricted" event.
		foreach (string restrictedType in addedObjects)
		{
			// Track restrictions
			AnalyticsService.Get().TrackEvent("Objects", "Restricted", restrictedType);
		}
	}

	/// <summary>
	/// Resolves the tokens of a dynamic credential script
	/// </summary>
	/// <param name="scriptContent">Content of the script - it's required for resolving tokens</param>
	/// <param name="folder">Dynamic folder containing the credential</param>
	/// <param name="dynamicCredential">Dynamic credential the script belongs to</param>
	/// <param name="dataSource">Token data which shall be used for resolution</param>
	/// <param name="effectiveCredential">Credentials which shall be used for resolution</param>
	/// <returns>Resolved script content</returns>
	private static string ResolveTokens(string scriptContent, RoyalDynamicFolder folder, RoyalDynamicCredential dynamicCredential,
		RoyalBase dataSource, CredentialInfo effectiveCredential = null)
	{
		return scriptContent.ResolveTokens(folder, effectiveCredential, folder, effectiveCredential, dynamicCredential, dataSource, (sender, t) =>
		{
			// Resolver messages are logged at Information level against the credential.
			AppLog.Log("TOKENRESOLVER: ", t.ResolverMessage, StringResources.Lookup(69184), RoyalLogEntry.Severities.Information, dynamicCredential, null);
		}, (sender, e) =>
		{
			// Abort parsing if there is no dynamic folder
			if (folder is null)
			{
				// Without a folder, e.Cancel is left as it was.
				return;
			}

			RoyalCredential obj = effectiveCredential is null
				? null
				: folder.Store.GetObjectByID(effectiveCredential.CredentialID) as RoyalCredential;

			bool applyPolicy;
			// The policy applies if any of folder document, effective credential document or data
			// source is locked down to hide passwords, checked in that order.
			if (folder.IsHidePasswordsLocked())
			{
				applyPolicy = true;
			}
			else if (obj != null && obj.IsHidePasswordsLocked())
			{
				applyPolicy = true;
			}
			else
			{
				applyPolicy = dataSource != null && dataSource.IsHidePasswordsLocked();
			}

			// A token is cancelled only when its policy name matches and the policy applies; other
			// tokens resolve normally.
			e.Cancel = e.TokenData.PolicyName == StringResources.Lookup(68054) && applyPolicy;
		}, null);
	}

	#endregion

	#endregion
}
