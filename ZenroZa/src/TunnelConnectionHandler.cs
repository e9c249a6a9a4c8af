/*
 * Connects an SSH tunnel manager's callbacks to the app's dialogs, gateway store and log. The
 * constructor hands the store and log store to the manager, registers extra key algorithms, and
 * subscribes six event handlers, which Dispose removes again. Each handler blocks on its async
 * counterpart with GetAwaiter().GetResult(), and where there is an answer, copies it back into the
 * event arguments, so the manager gets a synchronous reply. The interactive methods show their
 * dialogs on the main thread. They return the answer either through a TaskCompletionSource or
 * through an awaited InvokeOnMainThreadAsync call. Gateways are looked up in the shared store by
 * the tunnel's SecureGatewayID, and their names label the prompts and log entries.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using CytaTro.SSHTunneling;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Helpers.UI;
using MelteNex.XF.Models;
using Rebex.Security.Cryptography;

internal class TunnelConnectionHandler : IDisposable
{
    /// <summary>
    /// Most handler log entries use this category. Key-algorithm registration and the key-file
    /// resolver log under "SSHClient", and banners log under "Banner".
    /// </summary>
    internal const string ComponentName = "TunnelManager";


    /// <summary>
    /// Kept so Dispose can detach the same handlers that the constructor attached.
    /// </summary>
    readonly DiagnosticsLogger
        mSSHTunnelManager;

    /// <summary>
    /// Source of gateway objects, looked up by ID to get their names, documents and stored
    /// fingerprints.
    /// </summary>
    readonly TaltaBex.RoyalStore
        mStore;

    readonly RoyalLogStoreBase
        mLogStore;

    /// <summary>
    /// Set once Dispose has run, so later calls do nothing.
    /// </summary>
    bool mIsDisposed;


    #region Constructor

    public TunnelConnectionHandler(
        DiagnosticsLogger manager,
        TaltaBex.RoyalStore store,
        RoyalLogStoreBase logStore)
    {
        mSSHTunnelManager = manager;
        mStore = store;
        mLogStore = logStore;

        // The store and log store go to the manager before any handler is attached.
        manager.Store = store;
        manager.LogStore = logStore;

        // Registration failures are caught and logged, not thrown, so construction goes on to the
        // subscriptions below.
        this.RegisterKeyAlgorithms();

        manager.ApplicationName = AppNameProvider.Get();
        // Each subscription here has a matching removal in Dispose, so a new handler needs both.
        manager.CheckFingerprintDelegate += this.CheckFingerprint;
        manager.ConnectionLost += this.OnConnectionLost;
        manager.CredentialsRequested += this.OnCredentialsRequested;
        manager.KeyFileResolver += this.OnResolvePrivateKeyFile;
        manager.BannerDelegate += this.OnBannerReceived;
        manager.AuthenticationRequestDelegate += this.AuthenticationRequestCallback;
    }

    #endregion

    
    #region Methods

    /// <summary>
    /// Registers three key algorithm families in separate try blocks, so one failure does not stop
    /// the others. The builder collects one status line per family, and firstException keeps only
    /// the earliest failure. For example, if ECDSA succeeds and both curve families fail, the log
    /// gets three lines with the Curve25519 exception attached.
    /// </summary>
    void RegisterKeyAlgorithms()
    {
        StringBuilder sb = new StringBuilder();
        Exception firstException = null;

        #region ECDSA

        try
        {
            AsymmetricKeyAlgorithm.Register(
                EllipticCurveAlgorithm.Create);
            
            sb.AppendLine("ECDSA KEY TYPES REGISTERED");
        }
        catch (Exception ex)
        {
            firstException = ex;
            sb.AppendLine("ECDSA KEY TYPES ERROR: " + ex.Message);
        }

        #endregion
        #region Curve25519

        try
        {
            AsymmetricKeyAlgorithm.Register(
                Curve25519.Create);
            
            sb.AppendLine("CURVE25519 KEY TYPES REGISTERED");
        }
        catch (Exception ex)
        {
            if (firstException == null)
                firstException = ex;

            sb.AppendLine("CURVE25519 KEY TYPES ERROR: " + ex.Message);
        }

        #endregion
        #region Ed25519

        try
        {
            AsymmetricKeyAlgorithm.Register(
                Ed25519.Create);
            
            sb.AppendLine("ED25519 KEY TYPES REGISTERED");
        }
        catch (Exception ex)
        {
            if (firstException == null)
                firstException = ex;

            sb.AppendLine("ED25519 KEY TYPES ERROR: " + ex.Message);
        }

        #endregion


        // A clean run logs at Debug. Any failure raises the entry to Warning and attaches the
        // first exception.
        if (firstException == null)
        {
            AppLog.LogCategoryScoped(
                "KeyAlgoRegistrationDetails",
                sb.ToString(),
                "SSHClient",
                RoyalLogEntry.Severities.Debug);
        }
        else
        {
            AppLog.LogCategoryScoped(
                "KeyAlgoRegistrationError",
                sb.ToString(),
                "SSHClient",
                RoyalLogEntry.Severities.Warning,
                null,
                firstException);
        }
    }
    

    /// <summary>
    /// Blocks the manager's callback until the user answers the fingerprint dialog. The dn,
    /// key-fingerprint and CA fields are passed as null and the serial as zero. If anything throws,
    /// the error is logged and e.Accept keeps the value it had.
    /// </summary>
    void CheckFingerprint(object sender, SSHTunnelFingerprintCheckEventArgs e)
    {
        try
        {
            e.Accept = this.ConfirmGatewayFingerprintAsync(
                (SSHTunnel)sender,
                e.SignatureHashAlgorithmName,
                e.Fingerprint,
                e.Base64EncodedRawFingerprint,
                null,
                null,
                null,
                0).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            AppLog.LogCategoryScoped(
                "CheckFingerPrint",
                null,
                ComponentName, 
                RoyalLogEntry.Severities.Error,
                null,
                ex);
        }
    }

    /// <summary>
    /// Returns a task that completes only after the user answers a dialog on the main thread: false
    /// for Cancel, true for OK.
    /// </summary>
    public Task<bool> ConfirmGatewayFingerprintAsync(
        SSHTunnel tunnel,
        string algo,
        string fingerprint,
        string publicKey,
        string dn,
        string publicKeyFingerprint,
        string caFingerprint,
        int serial)
    {
        // The gateway may be missing from the store. In that case gateway stays null and the
        // default name labels the dialog.
        RoyalGatewayBase gateway = mStore.GetObjectByID(tunnel.Settings.SecureGatewayID, TaltaBex.ObjectScopes.All) as RoyalGatewayBase;
        
        string gatewayName = gateway?.Name;

        if (gatewayName == null)
        {
            gatewayName = Localization.Gateway_Default_Name;
        }

        if (fingerprint == null)
        {
            fingerprint = Localization.Gateway_Default_Name;
        }

        #region Logging

        // The log entry uses the gateway name and falls back to the ID text, so it still
        // identifies the gateway when it is absent from the store.
        string gatewayNameForLogging = gateway?.Name ?? tunnel.Settings.SecureGatewayID.ToString();

        AppLog.LogCategoryScoped(
            string.Concat(
                "Unrecognized fingerprint presented for the gateway '",
                gatewayNameForLogging,
                "'."),
            string.Empty,
            ComponentName,
            RoyalLogEntry.Severities.Warning,
            null,
            null);
        #endregion

        string message =
            string.Format(Localization.Alert_Tunnel_Fingerprint_Message,
                gatewayName,
                Environment.NewLine,
                fingerprint);

        // The completion source carries the main-thread dialog result to the caller; the returned
        // task finishes when SetResult is called below.
        TaskCompletionSource<bool> tcs = new();

        Device.BeginInvokeOnMainThread(async () =>
        {
            bool val = await ConfirmDialogService.ShowAsync(
                GatewayTitle.Get(),
                message,
                Localization.GeneralUse_OK,
                Localization.GeneralUse_Cancel);

            if (!val)
            {
                tcs.SetResult(false);
                return;
            }

            // Accepting stores the fingerprint on the gateway only when the gateway belongs to a
            // document that is not write-protected. A protected document shows a notice instead,
            // and with no gateway nothing is stored. In each of these cases the result is still
            // true.
            DallaRex document = gateway?.Document;

            if (document != null)
            {
                if (document.IsWriteProtected)
                    await AlertDialogService.ShowAsync(
                        GatewayTitle.Get(),
                        FingerprintNotSavedText.Get(),
                        Localization.GeneralUse_OK);
                else
                    gateway.SecureGatewayFingerprint = fingerprint;
            }

            tcs.SetResult(true);
        });

        return tcs.Task;
    }
    

    /// <summary>
    /// Logs the lost-connection error at Information level and completes synchronously.
    /// </summary>
    public Task LogInformationAsync(Exception exc)
    {
        AppLog.LogCategoryScoped(
            "Connection lost",
            string.Empty,
            ComponentName,
            RoyalLogEntry.Severities.Information,
            null,
            exc);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Prompts for gateway credentials on the main thread and resolves to a tuple whose last flag
    /// marks cancellation. The rejected user name and password prefill the prompt. The rejected
    /// passphrase, key content and key file pass through unchanged when the chosen entry has no
    /// linked credential.
    /// </summary>
    public Task<(string userName, string decryptedPassword, string passphrase, byte[] keyContent, string keyFile, bool cancelled)> GetCredentialsAsync(Guid gatewayID, string badUserName, string badPassword, string badPassphrase, byte[] badKeyContent, string badKeyFile)
    {
        AppLog.LogCategoryScoped(
            "Credentials requested",
            string.Empty,
            ComponentName,
            RoyalLogEntry.Severities.Warning,
            null,
            null);

        string title = CredentialPopupText.Get();

        // A failed gateway lookup is swallowed, so the generic title stays.
        try
        {
            RoyalGatewayBase gateway = mStore.GetObjectByID(gatewayID, TaltaBex.ObjectScopes.All) as RoyalGatewayBase;

            if (gateway != null)
                title = string.Format(GatewayMessageFormat.Get(), gateway.Name);
        }
        catch { }

        TaskCompletionSource<(string userName, string decryptedPassword, string passphrase, byte[] keyContent, string keyFile, bool cancelled)> tcs = new();

        Device.BeginInvokeOnMainThread(async () =>
        {
            // The loading indicator is hidden during the prompt and afterward restored to its
            // earlier state, not forced visible.
            bool loadingIndicatorIsVisible = LoadingIndicator.Get().IsVisible;
            LoadingIndicator.Get().IsVisible = false;

            SelectedCredential selected = await CredentialPrompt.ShowAsync(
                GatewayTitle.Get(),
                title,
                badUserName,
                badPassword);

            LoadingIndicator.Get().IsVisible = loadingIndicatorIsVisible;

            if (selected != null)
            {
                // A selection linked to a stored credential supplies all five effective values.
                // Otherwise only the user name and password come from the selection.
                var credential = SelectedCredentialSource.Get(selected);

                if (credential != null)
                {
                    tcs.SetResult((
                        credential.EffectiveUsername,
                        credential.EffectivePassword,
                        credential.EffectivePassphrase,
                        credential.EffectiveKeyContent,
                        credential.EffectiveKeyFile,
                        false));
                }
                else
                {
                    tcs.SetResult((
                        CredentialUsernameSource.Get(selected),
                        CredentialPasswordSource.Get(selected),
                        badPassphrase,
                        badKeyContent,
                        badKeyFile,
                        false));
                }
            }
            else
            {
                // Dismissing the prompt gives all-null values with cancelled set to true.
                tcs.SetResult((null, null, null, null, null, true));
            }
        });

        return tcs.Task;
    }

    /// <summary>
    /// Always fails: it logs an error and returns a faulted task holding a NotSupportedException.
    /// </summary>
    public Task<string> ResolvePrivateKeyFileAsync(string url)
    {
        AppLog.LogCategoryScoped(
            string.Concat(
                "Unexpected method invocation of ResolvePrivateKeyFile"),
            "To register the callback, use AuthenticateAsync. ResolvePrivateKeyFile not expected with PageUrl: " + url + ".",
            "SSHClient",
            RoyalLogEntry.Severities.Error);

        return Task.FromException<string>(new NotSupportedException("ResolvePrivateKeyFile is not supported."));
    }

    /// <summary>
    /// Logs the banner text and writes "&lt;Empty&gt;" in its place when the text is null or empty.
    /// Nothing is shown to the user.
    /// </summary>
    public Task ShowBannerAsync(string bannerText)
    {
        AppLog.LogCategoryScoped(
            "Banner received",
            string.IsNullOrEmpty(bannerText) ? "<Empty>" : bannerText,
            "Banner",
            RoyalLogEntry.Severities.Information);

        return Task.CompletedTask;
    }
    #endregion
    #region Authentication

    /// <summary>
    /// Returns (cancel, ignore). A request with no items and a blank passphrase is ignored as
    /// (false, true). Because &amp;&amp; binds tighter than ||, a null tunnel is also ignored,
    /// whatever the other checks give.
    /// </summary>
    public virtual async Task<(bool cancel, bool ignore)> AuthenticateAsync(
        SSHTunnel tunnel,
        string
            userName,
        string passphrase,
        SSHTunnelAuthenticationRequestItem[] requestItems)
    {
        bool cancelled = false;
        bool hasRequestItems = requestItems != null && requestItems.Length != 0;
        bool hasPassphrase = !string.IsNullOrWhiteSpace(passphrase);

        if (!hasRequestItems && !hasPassphrase || tunnel == null)
        {
            AppLog.LogCategoryScoped(
                "Authentication request ignored",
                null,
                ComponentName,
                RoyalLogEntry.Severities.Debug,
                null,
                null);

            return (false, true);
        }

        AppLog.LogCategoryScoped(
            "Authentication request received",
            null,
            ComponentName,
            RoyalLogEntry.Severities.Debug,
            null,
            null);

        bool loadingIndicatorIsVisible = LoadingIndicator.Get().IsVisible;
        LoadingIndicator.Get().IsVisible = false;

        RoyalGatewayBase gateway = mStore.GetObjectByID(tunnel.Settings.SecureGatewayID, TaltaBex.ObjectScopes.All) as RoyalGatewayBase;

        string displayName = gateway != null ? gateway.Name : HostNameResolver.Resolve(tunnel);

        string msg = string.Format(AuthMessageFormat.Get(), displayName);

        // The passphrase text is appended to the header line, followed by a period.
        if (hasPassphrase)
            msg = string.Concat(msg, passphrase, ".");

        // Items are asked one at a time, each awaited on the main thread. Because msg is cleared
        // after each item, only the first prompt carries the header: with two items, the first
        // shows the header plus prompt one and the second shows only prompt two. A null response
        // marks the request cancelled, but the remaining items are still asked. With a non-blank
        // passphrase and null items, no prompt appears and the result is (false, false).
        foreach (SSHTunnelAuthenticationRequestItem requestItem in requestItems ?? Array.Empty<SSHTunnelAuthenticationRequestItem>())
        {
            msg = string.Concat(msg, ItemPrompt.Get(requestItem));

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                string response = await AuthenticationPromptService.ShowAsync(
                    GatewayTitle.Get(),
                    msg,
                    ItemResponse.Get(requestItem),
                    ItemIsSecret.Get(requestItem));

                requestItem.Response = response;

                if (response == null)
                    cancelled = true;
            });

            msg = string.Empty;
        }

        // Restores the visibility the indicator had before the prompts.
        LoadingIndicator.Get().IsVisible = loadingIndicatorIsVisible;

        return (cancelled, false);
    }


    #region Events

    /// <summary>
    /// Blocks on the logging task. If that task fails, the failure is logged under its own title
    /// and not passed to the manager.
    /// </summary>
    void OnConnectionLost(object sender, SSHTunnelConnectionLostEventArgs e)
    {
        try
        {
            this.LogInformationAsync(e.Error).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            AppLog.LogCategoryScoped(
                "ConnectionLost",
                null,
                ComponentName,
                RoyalLogEntry.Severities.Error,
                null,
                ex);
        }
    }

    /// <summary>
    /// Arguments are positional: the first query supplies the gateway ID, and the next five fill
    /// badUserName through badKeyFile in order.
    /// </summary>
    void OnCredentialsRequested(object sender, TunnelEventArgs e)
    {
        try
        {
            var result = this.GetCredentialsAsync(
                CredentialsQuery.Get(e),
                CredentialsHostQuery.Get(e),
                CredentialsUserQuery.Get(e),
                CredentialsKeyQuery.Get(e),
                CredentialsPassphraseQuery.Get(e),
                CredentialsKeyFileQuery.Get(e)).GetAwaiter().GetResult();

            // Results go back in generic event fields: Name gets the user name, Description the
            // password, Message the passphrase, Data the key content and Reason the key file.
            // Success is false only when the user cancelled.
            e.Name = result.userName;
            e.Description = result.decryptedPassword;
            e.Message = result.passphrase;
            e.Data = result.keyContent;
            e.Reason = result.keyFile;
            e.Success = !result.cancelled;
        }
        catch (Exception ex)
        {
            // When the credential call throws, nothing is copied into the event arguments.
            AppLog.LogCategoryScoped(
                "GetCredentials",
                null,
                ComponentName,
                RoyalLogEntry.Severities.Error,
                null,
                ex);
        }
    }

    void OnResolvePrivateKeyFile(object sender, SSHTunnelResolvePrivateKeyFileEventArgs e)
    {
        // There is no try block here, so the NotSupportedException from ResolvePrivateKeyFileAsync
        // propagates to the code that raised the event.
        e.PrivateKeyFilePath = this.ResolvePrivateKeyFileAsync(e.PrivateKeyFilePath).GetAwaiter().GetResult();
    }

    void OnBannerReceived(object sender, SSHTunnelBannerEventArgs e)
    {
        try
        {
            this.ShowBannerAsync(e.Message).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            AppLog.LogCategoryScoped(
                "BannerCallback",
                null,
                ComponentName,
                RoyalLogEntry.Severities.Error,
                null,
                ex);
        }
    }

    /// <summary>
    /// The tunnel comes from the sender, and the event's Instructions go in as the passphrase text
    /// appended to the prompt. The returned tuple is deconstructed straight into Cancel and Ignore.
    /// </summary>
    void AuthenticationRequestCallback(object sender, SSHTunnelAuthenticationRequestEventArgs e)
    {
        try
        {
            (e.Cancel, e.Ignore) =
                this.AuthenticateAsync(
                    (SSHTunnel)sender,
                    e.Name,
                    e.Instructions,
                    e.Items).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            AppLog.LogCategoryScoped(
                "AuthenticationRequestCallback",
                null,
                ComponentName,
                RoyalLogEntry.Severities.Error,
                null,
                ex);
            // Any failure reports the request as cancelled, not ignored.
            e.Cancel = true;
            e.Ignore = false;
        }
    }

    #endregion

    #endregion

    #region IDisposable

    /// <summary>
    /// Detaches all six handlers only on explicit disposal. The manager, store and log store are
    /// not disposed here.
    /// </summary>
    protected virtual void Dispose(bool dis)
    {
        if (!mIsDisposed)
        {
            if (dis)
            {
                mSSHTunnelManager.CheckFingerprintDelegate -=
                    this.CheckFingerprint;

                mSSHTunnelManager.ConnectionLost -=
                    this.OnConnectionLost;

                mSSHTunnelManager.CredentialsRequested -=
                    this.OnCredentialsRequested;

                mSSHTunnelManager.KeyFileResolver -= 
                    this.OnResolvePrivateKeyFile;

                mSSHTunnelManager.BannerDelegate -= 
                    this.OnBannerReceived;

                mSSHTunnelManager.AuthenticationRequestDelegate -= 
                    this.AuthenticationRequestCallback;
            }

            mIsDisposed = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        
        // Tells the runtime not to finalize this object, since disposal has already run.
        GC.SuppressFinalize(this);
    }
    #endregion
}
