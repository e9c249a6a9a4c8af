/*
 * Base view model for a single connection that works out the connection's real host and port,
 * optionally routes it through a gateway tunnel, and reports progress and state to the UI. Setting
 * ConnectionItem seeds the original and actual endpoint from the item's URI and port property.
 * PrepareConnection then loads the credential, resolves the URI with variable replacement and, if
 * asked, opens a tunnel that switches the actual endpoint to loopback and the tunnel's port. The
 * shared ProgressDialog singleton is driven by IsBusy and ConnectionStatusUpdate, which also
 * creates and disposes the cancellation source used while authenticating. Subclasses supply
 * ConnectAsync, Disconnect and Close.
 */
using CytaTro;
using CytaTro.SSHTunneling;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Enums;
using MelteNex.XF.Helpers;
using MelteNex.XF.ViewModels;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.Connections
{
	public abstract class ConnectionViewModel : ViewModel
	{
		RoyalConnection connectionItem;
		private string _OriginalUri;
		public string OriginalUri { get => _OriginalUri; protected set => _OriginalUri = value; }

		private int _OriginalPort;
		public int OriginalPort { get => _OriginalPort; protected set => _OriginalPort = value; }

		private string _ActualUri;
		public string ActualUri { get => _ActualUri; protected set => _ActualUri = value; }

		private int _ActualPort;
		public int ActualPort { get => _ActualPort; protected set => _ActualPort = value; }

		private CredentialInfo _CredentialInfo;
		public CredentialInfo CredentialInfo { get => _CredentialInfo; protected set => _CredentialInfo = value; }

		/// <summary>
		/// Turning busy on shows the dialog with PercentComplete set to -1. Turning it off hides
		/// the dialog and clears the cancel action that ConnectionStatusUpdate registered.
		/// </summary>
		public override bool IsBusy
		{
			get => isBusy;
			set
			{
				SetProperty(ref isBusy, value);

				if (value)
				{
					ProgressDialog.Instance.PercentComplete = -1;
					ProgressDialog.Instance.IsVisible = true;
				}
				else
				{
					ProgressDialog.Instance.IsVisible = false;

					ProgressDialog.Instance.SetCancel(null, AppResources.Cancel);
				}
			}
		}


		public RoyalConnection ConnectionItem
		{
			get => connectionItem;
			// The value is dereferenced at once, so null throws. The port property is read with 0
			// as its default, and both endpoint pairs start out equal.
			set
			{
				connectionItem = value;
				OriginalUri = connectionItem.URI;
				OriginalPort = connectionItem.GetPropertyValue(PortPropertyName, 0);
				ActualUri = OriginalUri;
				ActualPort = OriginalPort;
			}
		}

        public string Title => ConnectionItem.Name;

        public virtual string PortPropertyName => "Port";

        VariableReplacer _Replacer;
        protected VariableReplacer Replacer => _Replacer ?? (_Replacer = Resolver.Resolve<VariableReplacer>());

		private ConnectionState _ActualState = ConnectionState.Disconnect;
		public ConnectionState ActualState
		{
			get => _ActualState;
			// The comparison runs before the main-thread dispatch, so the field and the
			// ConnectionStateChanged event only change on the main thread. Failed is the only
			// state whose event carries the current Exception.
			set
			{
				if (value != _ActualState)
					Device.BeginInvokeOnMainThread(() =>
					{
						SetProperty(ref _ActualState, value);

						if (value == ConnectionState.Failed)
							ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionItem.ID, value, Exception));
						else
							ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionItem.ID, value, null));
					});
			}
		}


		public Exception Exception
		{
			get => exception;
			set
			{
				// The error text is updated only when the exception actually changes. Assigning
				// null clears both ErrorMessage and ErrorStackTrace.
				if (SetProperty(ref exception, value))
				{
					ErrorMessage = exception?.Message;
					ErrorStackTrace = exception?.StackTrace;
				}
			}

		}

		private static TunnelConnectionHandler TunnelHandler = Resolver.Resolve<TunnelConnectionHandler>();

		public string ErrorMessage { get => errorMessage; private set => SetProperty(ref errorMessage, value); }
		public string ErrorStackTrace { get => errorStackTrace; private set => SetProperty(ref errorStackTrace, value); }

		public Exception exception;
		public string errorMessage;
		public string errorStackTrace;

		public abstract Task ConnectAsync();

		/// <summary>
		/// Loads the credential and resolves the target; with openTunnel the gateway tunnel is
		/// opened too, and a failure ends in OperationCanceledException with ErrorMessage set.
		/// </summary>
		public async Task PrepareConnection(bool openTunnel)
		{
			// The credential is loaded first because the URI replacement uses CredentialInfo.
			// Resolving must come before the tunnel, which is built from OriginalUri and
			// OriginalPort.
			await LoadCredential();
			ResolveUriAndPort();

			if (openTunnel && !OpenTunnelIfNeeded())
			{
				ActualState = ConnectionState.Failed;
				throw new OperationCanceledException(ErrorMessage);
			}
		}

		public abstract void Disconnect();

		public async Task LoadCredential()
		{
			// Once a credential is loaded it is kept, so later calls skip the lookup.
			if (CredentialInfo == null)
				CredentialInfo = await ConnectionItem.GetMostSpecificCredentials();

		}


		protected virtual void ResolveUriAndPort()
		{
			// If variable replacement throws, the raw URI is used instead. If port parsing throws,
			// the stored port property is used. The host and port are written back as temporary
			// properties, and all four endpoint fields are set to them, so Original and Actual
			// match until a tunnel is opened.
			string uri = string.Empty;
			RoyalConnection connection = ConnectionItem;

			connection.TemporaryAction(() =>
			{
				try
				{
					uri = Replacer.Replace(connection.URI, connection, CredentialInfo, false);
				}
				catch
				{
					uri = connection.URI;
				}
			});

			int originalPort = connection.GetTempPropertyValue(PortPropertyName, 0);
			int port;
			try
			{
				port = uri.GetPort(originalPort);
			}
			catch
			{
				port = originalPort;
			}

			string host = uri.GetHost();

			connection.SetTempPropertyValue("ActualURI", host);
			connection.SetTempPropertyValue(PortPropertyName, port);

			ActualUri = host;
			ActualPort = port;
			OriginalUri = host;
			OriginalPort = port;

		    RoyalLog.Get().Add($"Connection {connection.Name} was resolved to URI {OriginalUri}", String.Empty, this.GetType().Name, RoyalLogEntry.Severities.Debug, connection);
		}
		/// <summary>
		/// Returns false when a configured gateway is missing, when the user cancels, or when
		/// opening fails. On a user cancel, ErrorMessage is left unchanged. Returns true when no
		/// gateway is used. In multiple-gateway mode, if no existing tunnel matches host:port, it
		/// logs the fact and returns true without opening anything, so the resolved endpoint is
		/// used directly.
		/// </summary>
		protected virtual bool OpenTunnelIfNeeded()
		{ 
			var secureGateway = GetSecureGateway(ConnectionItem, out var notFound, out var multipleGateways);
			if (notFound)
			{
				RoyalLog.Get().Add("Secure gateway not found", String.Empty, this.GetType().Name,
				                 RoyalLogEntry.Severities.Error, ConnectionItem);
				ErrorMessage = MelteNex.XF.AppResources.SecureGatewayNotFound;
				return false;
			}

			if (secureGateway == null)
				return true;

			if (multipleGateways)
			{
				ConnectionStatusUpdate(MelteNex.XF.AppResources.OpeningGatewayTunnel);

				var host = OriginalUri.GetHost();

				if (DiagnosticsLogger.Instance.GetTunnelWithEndpoint(host, OriginalPort) == null)
				{
				    RoyalLog.Get().Add($"Tunnel to {host}:{OriginalPort} for gateway {secureGateway.Name} not found",
				                     String.Empty, this.GetType().Name, RoyalLogEntry.Severities.Information,
				                     ConnectionItem);
				    return true;
				}
			}

		    RoyalLog.Get().Add($"Opening tunnel for connection \"{ConnectionItem.Name}\"", String.Empty, this.GetType().Name,
		                     RoyalLogEntry.Severities.Debug, ConnectionItem);

		    ConnectionStatusUpdate(MelteNex.XF.AppResources.OpeningTunnel);

            try
            {
	            OpenTunnel(secureGateway);
            }
            catch (UserCanceledException)
            {
                return false;
            }
            catch (Exception e)
            {
                    RoyalLog.Get().Add($"Failed to connect to {OriginalUri} via port {OriginalPort}", String.Empty, this.GetType().Name,
                                     RoyalLogEntry.Severities.Error, ConnectionItem, e);
                   
                    ErrorMessage = $"{MelteNex.XF.AppResources.FailedToCreateTunnel}{e.Message}";
                    ErrorStackTrace = e.StackTrace;

                    return false;
            }

			// The temporary properties are overwritten with the tunnel endpoint, replacing the
			// values ResolveUriAndPort stored.
			ConnectionItem.SetTempPropertyValue("ActualURI", ActualUri);
			ConnectionItem.SetTempPropertyValue(PortPropertyName, ActualPort);

			return true;

		}

		/// <summary>
		/// The returned value becomes the local port, and the connection is then aimed at
		/// 127.0.0.1.
		/// </summary>
		protected virtual void OpenTunnel(RoyalGatewayBase secureGateway)
		{
			ActualPort = DiagnosticsLogger.Instance.OpenTunnel(ConnectionItem.ID, new TunnelConfig(OriginalUri, OriginalPort));
			ActualUri = "127.0.0.1";
		}

		/// <summary>
		/// Closes a tunnel only if one is registered for this connection's ID. A close failure is
		/// logged and swallowed.
		/// </summary>
		public void CloseTunnelIfNeeded()
		{
			if (DiagnosticsLogger.Instance.Where(tunnel => tunnel.Settings.ConnectionID == ConnectionItem.ID).FirstOrDefault() != null)
				try
				{
                    RoyalLog.Get().Add($"Closing tunnel for connection \"{ConnectionItem.Name}\"", String.Empty, this.GetType().Name,
                                     RoyalLogEntry.Severities.Debug, ConnectionItem);
					DiagnosticsLogger.Instance.CloseTunnel(ConnectionItem.ID);

				}
				catch (Exception e)
				{
					RoyalLog.Get().Add($"Failed to close tunnel", String.Empty, this.GetType().Name,
					                 RoyalLogEntry.Severities.Error, ConnectionItem, e);
				}
		}

		/// <summary>
		/// For example, mode 0 or below returns null with both flags false. Mode 1 with a non-empty
		/// ID that the store cannot find returns null with notFound set. Mode 2 also sets
		/// multipleGateways. An empty ID returns null without notFound, which the caller treats as
		/// no tunnel.
		/// </summary>
		RoyalGatewayBase GetSecureGateway(RoyalConnection connection, out bool notFound, out bool multipleGateways)
		{
			notFound = false;
			multipleGateways = false;

			if (connection == null)
				return null;

			int mode = connection.TemporaryGet(() => connection.SecureGatewayUsageMode);

			if (mode <= 0)
			{
				return null;
			}

			multipleGateways = mode == 2;

            Guid id = connection.TemporaryGet(() => connection.SecureGatewayID);

            RoyalGatewayBase secureGateway = id != Guid.Empty ? connection.Store.GetObjectByID(id, ObjectScopes.ObjectAndItsChilds) as RoyalGatewayBase : null;
            notFound = id != Guid.Empty && secureGateway == null;

			return secureGateway;
		}
		
		/// <summary>
		/// Raised from the ActualState setter on the main thread.
		/// </summary>
		public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

		/// <summary>
		/// Created in the authentication phase and disposed and cleared in the logon or tunnel-file
		/// phases. The token field keeps its last value.
		/// </summary>
		protected CancellationTokenSource cancellationSource;
		protected CancellationToken cancellationToken;

		public virtual void ConnectionStatusUpdate(string connectionPhase)
		{
			// The resource key is the phase text prefixed with an underscore. A missing or blank
			// entry falls back to the phase text itself.
			string status = AppResources.ResourceManager.GetString($"_{connectionPhase}", AppResources.Culture);
			if (!string.IsNullOrWhiteSpace(status))
				ProgressDialog.Instance.Text = status;
			else
				ProgressDialog.Instance.Text = connectionPhase;

			if (connectionPhase == "AthentificatingConnection")
			{
				cancellationSource = new CancellationTokenSource();
				cancellationToken = cancellationSource.Token;
				IsBusy = true;
				ProgressDialog.Instance.SetCancel(Cancel, AppResources.Cancel);
			}
			else if (connectionPhase == "TryingToLogon" ||
				connectionPhase == "BuidingTunelFile")
			{
				IsBusy = false;

				cancellationSource?.Dispose();
				cancellationSource = null;
			}
			else
				cancellationToken.ThrowIfCancellationRequested();

		}

		void Cancel()
		{
			// Does nothing unless busy. Setting IsBusy to false also hides the dialog and removes
			// this handler before the subclass's Close runs.
			if (!IsBusy)
				return;

			cancellationSource.Cancel();
			IsBusy = false;
			Close();
		}
		public abstract void Close();

	}
}
