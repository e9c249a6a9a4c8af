/*
 * Extension helpers for documents and connections: a password-reuse check, credential resolution
 * with a popup fallback, and document lockdown queries. Lockdown features are identified by the
 * marker strings defined here and checked on the owning document through IsCurrentlyLockedDown and
 * IsFeatureLockdownConfigured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using MelteNex.XF;
using MelteNex.XF.Helpers;
using MelteNex.XF.Helpers.UI;
using TaltaBex;

internal static class RoyalExtensions
{
    /// <summary>
    /// Values of CredentialMode read by IsWebConnectionLocked; only modes 3 and 4 select
    /// credentials, and any other mode leaves the credential list empty.
    /// </summary>
    private const int CredentialModeSpecified = 2;
    private const int CredentialModeById = 3;
    private const int CredentialModeByName = 4;

	internal const string HidePasswordsLockdown = "__RTS:LD=HidePasswords";
    internal const string ReadOnlyLockdown = "__RTS:LD=ReadOnly";
    internal const string AllowPasswordsInWebPageLockdown = "__RTS:LD=AllowPasswordsInWebPage";

	public static bool CanReusePassword(this DallaRex document)
	{
        // Returns false when the document has no password hash or its hash accepts the empty
        // string.
        if (document.PasswordHash.Length == 0 || document.VerifyPassword(string.Empty))
            return false;

        // Also false when the document's own Password verifies, or when any document in the store
        // that allows reuse has a password matching this document's hash.
        if (document.VerifyPassword(document.Password))
            return false;

        // access other documents for a matching master password
        if (document.Store.DallaRexs.Any(other => other.PasswordAllowedForReuse && document.VerifyPassword(other.Password)))
            return false;

        return true;
	}

	internal static async Task<CredentialInfo> GetCredentialInfoAsync(this RoyalConnection connection)
	{
		CredentialInfo selectedCredential = null;

		try
		{
			// The effective credential is requested first; if the task has not completed, it is
			// started and waited on synchronously.
			var task = connection.GetEffectiveCredential(false, string.Empty, true);

            if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
            {
				task.Start(TaskScheduler.Default);
			    task.Wait();
            }

			// A cancelled task ends the lookup with null, while an exception is logged and falls
			// through to the popup.
			if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
				selectedCredential = task.Result;
			else if (task.Status == System.Threading.Tasks.TaskStatus.Canceled)
				return null;
		}
		catch (Exception ex)
		{
			AppLog.Log("crpmcert", null, null, TaltaBex.RoyalLogEntry.Severities.Information, null, ex);
		}

		// A resolved credential is returned directly unless it was cancelled, which returns null,
		// or failed to resolve, which leads to the popup.
		if (selectedCredential != null)
		{
			if (selectedCredential.Canceled)
				return null;

			if (!selectedCredential.FailedToResolve)
				return selectedCredential;
		}

        var selectedCred = await Config.PopupService.RequestCredential();

		if (selectedCred == null)
			return null;

		// The popup result carries either a stored credential object or a typed username and
		// password.
		if (selectedCred.Credential != null)
			return new CredentialInfo(selectedCred.Credential);

		return new CredentialInfo(selectedCred.Username, selectedCred.Password);
	}

	internal static bool IsHidePasswordsLocked(this RoyalBase rb)
	{
		return CheckDocLockdown(rb, HidePasswordsLockdown);
	}

	internal static bool IsReadOnlyLocked(this RoyalBase rb)
	{
		return CheckDocLockdown(rb, ReadOnlyLockdown);
	}

	private static bool CheckDocLockdown(RoyalBase rb, string featureName)
	{
		// A DallaRex is its own document; any other object looks up its owning document, and
		// finding none means not locked.
		var doc = rb as DallaRex ?? rb.GetDocument();
		if (doc != null)
		{
			return doc.IsCurrentlyLockedDown() && doc.IsFeatureLockdownConfigured(featureName);
		}

        return false;
	}

	internal static bool IsWebConnectionLocked(this RoyalWebConnection connection)
	{
		IEnumerable<RoyalCredential> creds = null;
		var mode = connection.TemporaryGet(() => connection.CredentialMode);
        
		// Mode 3 resolves one credential by id. Mode 4 keeps every store object with the
		// credential name that is a RoyalCredential, and no match leaves creds null.
		switch (mode)
		{
            case CredentialModeById:
				var credId = connection.TemporaryGet(() => connection.CredentialId);
				var cred = connection.Store.GetObjectByID(credId) as RoyalCredential;
				if (cred != null)
				{
					creds = new[] { cred };
				}
			break;
			case CredentialModeByName:
				var credName = connection.TemporaryGet(() => connection.CredentialName);
				
				if (!string.IsNullOrEmpty(credName))
				{
					var objs = connection.Store.GetObjectsByName(credName);
					var credList = new List<RoyalCredential>();
					foreach (var obj in objs)
					{
						cred = obj as RoyalCredential;
						if (cred != null)
						{
							credList.Add(cred);
						}
					}

					if (credList.Count > 0)
					{
						creds = credList.ToArray();
					}
				}
			break;
		}

		// The connection's document is checked together with the document of each resolved
		// credential.
		var docs = new List<DallaRex>();
		var folderDoc = connection.Document;
		if (folderDoc != null)
		{
			docs.Add(folderDoc);
		}
		
		if (creds != null)
		{
			foreach (RoyalCredential cred in creds)
			{
				var credDoc = cred.Document;
				if (credDoc != null)
				{
					docs.Add(credDoc);
				}
			}
		}

		var hidePasswords = false;
		var readOnly = false;
		var nopwsInWebPage = true;

		// Each flag latches across documents. hidePasswords turns true once any document is locked
		// down, and readOnly once any has hide-passwords configured. nopwsInWebPage turns false
		// once a document is locked down with hide-passwords set and no web-page allowance.
		foreach (var doc in docs)
		{
			var isLockedDown = doc.IsCurrentlyLockedDown();
			var isHidePassword = doc.IsFeatureLockdownConfigured(HidePasswordsLockdown);
			var nopwsInWebPage2 = doc.IsFeatureLockdownConfigured(AllowPasswordsInWebPageLockdown);
			
			if (!hidePasswords)
			{
				hidePasswords = isLockedDown;
			}
			
			if (!readOnly)
			{
				readOnly = isHidePassword;
			}
			
			if (nopwsInWebPage)
			{
				nopwsInWebPage = !(isLockedDown && isHidePassword) || nopwsInWebPage2;
			}
		}

		// Locked only when all three conditions hold. For example, one document locked down with
		// hide-passwords set and no web-page allowance gives true, true and false, so the method
		// returns true.
		return hidePasswords && readOnly && !nopwsInWebPage;
    }
}
