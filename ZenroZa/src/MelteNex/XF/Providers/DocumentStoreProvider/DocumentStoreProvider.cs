/*
 * Loads documents held by a remote document store, where each entry points at a management
 * endpoint object in the local store. LoadDocument checks the entry, works out a readable name,
 * deletes any old copy and resolves the endpoint. It then hands DocStoreService an encoded
 * filename and a delegate that fetches the bytes over the network. If the server asks for
 * multi-factor authentication, the fetch raises an event that prompts the user for a code and
 * blocks until they answer. A successful load writes the document's name and ID back onto the
 * entry.
 */
using System;
using XLabs.Ioc;
using Microsoft.AppCenter.Analytics;
using CytaTro.Server;
using TaltaBex;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Resx;
using MelteNex.XF.Services.Document;
using MelteNex.XF.Services.Management;
using MelteNex.XF.Services.Popup;
using DocStoreEncodedFilename = CytaTro.Server.DraroTec.DocStoreEncodedFilename;
using DocStoreEventArgs = CytaTro.Server.DraroTec.DocStoreEventArgs;
using DocStoreException = CytaTro.Server.DraroTec.DocStoreException;
using MfaProvider = CytaTro.Server.DraroTec.MfaProvider;

namespace MelteNex.XF.Providers.DocumentStoreProvider
{
    public class DocumentStoreProvider : DocumentProviderBase
    {
        /// <summary>
        /// Set on every LoadDocument and read by OnMfaCodeRequired for its prompt and logs, so it
        /// always holds the name from the most recent load on this instance.
        /// </summary>
        private string _documentCopyFilename;

        public DocumentStoreProvider(RoyalStore store, IFileOperations fileOperations)
            : base(store, fileOperations)
        {
        }

        /// <summary>
        /// Null means the endpoint is unknown or the load failed; problems that come before the
        /// try, such as the delete, the cast or Guid.Parse, propagate as exceptions.
        /// </summary>
        public override DallaRex LoadDocument(ProviderEntryBase entry)
        {
            Analytics.TrackEvent("DocumentStoreProvider.LoadDocument");
            // Guid and Name default to empty strings, so only an explicit null reaches these
            // throws.
            if (entry.Guid == null)
            {
                throw new ArgumentNullException(nameof(DocumentStoreProviderEntry));
            }
            else if (entry.Name == null)
            {
                throw new ArgumentNullException(nameof(DocStoreEncodedFilename.FileProviderID));
            }
            else
            {
                _documentCopyFilename = entry.Name;
                // For an encoded name, the readable name comes first from the original filename
                // and then from the provider ID; if both are empty, the encoded text stays as it
                // is.
                if (DocStoreService.IsEncodedFilename(_documentCopyFilename))
                {
                    var encodedFilename = DocStoreService.DecodeFilename(_documentCopyFilename);
                    if (!string.IsNullOrEmpty(encodedFilename.OriginalFilename))
                    {
                        _documentCopyFilename = encodedFilename.OriginalFilename;
                    }
                    else if (encodedFilename.FileProviderID != Guid.Empty)
                    {
                        // Example: a decoded name with an empty OriginalFilename and a non-empty
                        // FileProviderID shows the GUID in its standard "D" string form.
                        _documentCopyFilename = encodedFilename.FileProviderID.ToString();
                    }
                }

                DeleteCopy(entry);

                // The cast throws InvalidCastException for any entry that is not a
                // DocumentStoreProviderEntry, and the object found must be a
                // RoyalManagementEndpoint or the method logs and returns null.
                var declaredManagementEndpoint = Store.GetObjectByID(((DocumentStoreProviderEntry)entry).DocumentProviderId) as RoyalManagementEndpoint;

                if (declaredManagementEndpoint == null)
                {
                    RoyalLogging.AddLogEntry($"DocumentStoreProvider:LoadDocument()", $"Reference to DocumentStore {entry.Name} unknown: {((DocumentStoreProviderEntry)entry).DocumentProviderId}", nameof(DocumentStoreProvider), RoyalLogEntry.Severities.Error, null, null);
                    return null;
                }

                // This is built from the raw entry.Name, not the readable name worked out above,
                // so it keeps whatever encoding the name had.
                var encodedFileName = DocStoreService.EncodeFilename(new DocStoreEncodedFilename(((DocumentStoreProviderEntry)entry).DocumentProviderId, Guid.Parse(((DocumentStoreProviderEntry)entry).Guid), entry.Name));
                DallaRex dallaRex = null;

                try
                {
                    // The network fetch goes in as a delegate and is paired with the encoded name
                    // built just above.
                    dallaRex = DocStoreService.LoadDocument(Store, encodedFileName, () => GetDocument((DocumentStoreProviderEntry)entry, declaredManagementEndpoint));
                    RoyalLogging.AddLogEntry($"loaded document <{_documentCopyFilename}> from documentstore {declaredManagementEndpoint.Name}", null, nameof(DocumentStoreProvider), RoyalLogEntry.Severities.Information, null, null);
                }
                catch (DocStoreException ex)
                {
                    // Retry-flagged errors, like the one the MFA handler builds when the user
                    // cancels, skip the alert and are logged only at Information level.
                    if (!ex.NeedMfaRetry)
                    {
                        AlertDialogService.ShowAlert(RoyalMobileResource.DocumentStoreToastTitle, ex.Message, RoyalMobileResource.OkButtonText);
                    }
                    RoyalLogging.AddLogEntry($"failed to load document <{_documentCopyFilename}> from documentstore {declaredManagementEndpoint.Name}", $"entry <{entry.Name}>", nameof(DocumentStoreProvider), ex.NeedMfaRetry ? RoyalLogEntry.Severities.Information : RoyalLogEntry.Severities.Warning, null, ex);
                }
                catch (Exception ex)
                {
                    RoyalLogging.AddLogEntry($"failed to load document <{_documentCopyFilename}> from documentstore {declaredManagementEndpoint.Name}", $"entry <{entry.Name}>", nameof(DocumentStoreProvider), RoyalLogEntry.Severities.Error, null, ex);
                }

                // On success the entry takes the document's Name and ID, which CloseDocument later
                // parses to find it in the store.
                if (dallaRex == null)
                {
                    return null;
                }

                ((DocumentStoreProviderEntry)entry).Name = dallaRex.Name;
                ((DocumentStoreProviderEntry)entry).Guid = dallaRex.ID.ToString();
                return dallaRex;
            }
        }

        /// <summary>
        /// A new service is created on each call, so the MFA handler is attached once per fetch and
        /// never piles up on a shared instance.
        /// </summary>
        private byte[] GetDocument(DocumentStoreProviderEntry documentStoreProviderEntry, RoyalManagementEndpoint fileDocumentEntry)
        {
            var service = new DocumentStoreService(fileDocumentEntry);
            service.MfaCodeRequired += OnMfaCodeRequired;
            // GetAwaiter().GetResult() blocks the calling thread until the download ends and
            // rethrows the original exception rather than an AggregateException.
            var arrayGuid = service.LoadDocument(documentStoreProviderEntry.Guid, documentStoreProviderEntry.Name).GetAwaiter().GetResult();
            // The response carries the file as Base64 text; content that is not valid Base64 makes
            // FromBase64String throw a FormatException.
            return System.Convert.FromBase64String(arrayGuid.Content);
        }

        /// <summary>
        /// Picks prompt texts by MFA provider, with other providers keeping the generic texts, and
        /// blocks until the password dialog returns. A null result cancels the request, and any
        /// other result supplies the entered code.
        /// </summary>
        private void OnMfaCodeRequired(object sender, DocStoreEventArgs docStoreEventArgs)
        {
            RoyalLogging.AddLogEntry($"poking the user for an MFA code for for document <{_documentCopyFilename}>, mfaprovider: {docStoreEventArgs.MfaProvider}", null, null, RoyalLogEntry.Severities.Verbose, null, null);
            string title = RoyalMobileResource.CredentialDialog_Title_MFACode;
            string message = RoyalMobileResource.DocumentStore_MFA_MobileAuth_RetryHint;
            string placeholder = RoyalMobileResource.CredentialDialog_Password_Placeholder_MFACode;
            switch (docStoreEventArgs.MfaProvider)
            {
                case MfaProvider.Generic_TOTP:
                    title = RoyalMobileResource.CredentialDialog_Title_MFACode_GoogleAuth;
                    message = RoyalMobileResource.CredentialDialog_Message_MFACode_GoogleAuth;
                    placeholder = RoyalMobileResource.CredentialDialog_Password_Placeholder_MFACode_GoogleAuth;
                    break;

                case MfaProvider.Yubikey:
                    title = RoyalMobileResource.CredentialDialog_Title_MFACode_Yubikey;
                    message = RoyalMobileResource.CredentialDialog_Message_MFACode_Yubikey;
                    placeholder = RoyalMobileResource.CredentialDialog_Password_Placeholder_MFACode_Yubikey;
                    break;

                case MfaProvider.Duo:
                    title = RoyalMobileResource.CredentialDialog_Title_MFACode_Duo;
                    message = RoyalMobileResource.CredentialDialog_Message_MFACode_Duo;
                    placeholder = RoyalMobileResource.CredentialDialog_Password_Placeholder_MFACode_Duo;
                    break;
            }

            // The formatted line naming the document comes first, then CRLF, then the
            // provider-specific hint chosen above.
            message = string.Concat(string.Format(RoyalMobileResource.CredentialDialog_Message_MFACode, _documentCopyFilename), "\r\n", message);

            var result = PopupService.ShowPasswordDialog(title, message, placeholder).GetAwaiter().GetResult();

            if (result == null)
            {
                docStoreEventArgs.Cancel = true;
                // The second constructor argument is true, the same flag value LoadDocument tests
                // on NeedMfaRetry.
                docStoreEventArgs.Exception = new DocStoreException(RoyalMobileResource.MFA_Cancel_hint, true);
            }
            else
            {
                docStoreEventArgs.MfaCode = result.Password;
            }
        }
    }
}
