using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TaltaBex;
using RoyalUtils;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using MelteNex.XF.Connections;
using MelteNex.XF.Common;

namespace MelteNex.XF.ViewModels
{
	public class WebConnectionViewModel : ConnectionViewModel
	{
		readonly RoyalWebConnection _connectionItem;

		private RoyalWebConnection WebConnectionItem => _connectionItem;
		public string CustomUserAgentString => WebConnectionItem.TemporaryGet(() => WebConnectionItem.CustomUserAgentString);
		public bool IgnoreCertificateErrors => WebConnectionItem.TemporaryGet(() => WebConnectionItem.IgnoreCertificateErrors);
		public bool CredentialAutologon => WebConnectionItem.TemporaryGet(() => WebConnectionItem.CredentialAutologon);
		public bool RetryAutoFillUntilSuccess => WebConnectionItem.TemporaryGet(() => WebConnectionItem.GetRetryAutoFillUntilSuccess(this.CredentialInfo));

		public string EffectiveUsername => this.CredentialInfo?.Username;
		public string EffectivePassword => this.CredentialInfo?.Password;

		int _proxyPort = -1;
		public int ProxyPort { get => _proxyPort; set => SetProperty(ref _proxyPort, value); }

		string _connectionUrl;
		public string ConnectionUrl { get => _connectionUrl; set => SetProperty(ref _connectionUrl, value); }

		private bool _isLoading;
		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				SetProperty(ref _isLoading, value);
				if (!value && this.ActualState == ConnectionState.Connect)
					ConnectionStatusUpdate(Strings.Status_Connected);
			}
		}

		public WebConnectionViewModel(RoyalWebConnection model, CredentialInfo credInfo) : base()
		{
			_connectionItem = model;

			// override the credentials because the model contains a Template in the username instead of the actual username
			if (credInfo != null)
				this.CredentialInfo = credInfo;

			// override the ConnectionItem with the appropriate Web version the ConnectionViewModel has its own instance of the connection because the model is shared
			this.ConnectionItem = model;
		}

#pragma warning disable RCS1046 // Async method names should end with 'Async'
		public override async Task ConnectAsync()
#pragma warning restore RCS1046 // Async method names should end with 'Async'
		{
			ConnectionStatusUpdate(Strings.Status_Connecting);

			ActualState = ConnectionState.Connecting;

			// apply tunnelling by changing url and port
			await Task.Run(() => this.OpenTunnel(App.EffectiveGateway));

			if (this.ActualState != ConnectionState.Disconnect)
			{
				this.ConnectionUrl = this.ActualUri;

				this.ActualState = ConnectionState.Connect;
			}
			else
			{
				ConnectionStatusUpdate(Strings.Status_Disconnected);
			}
		}

		public override void Disconnect()
		{
			this.ActualState = ConnectionState.Disconnect;
		}

#pragma warning disable RCS1046 // Async method names should end with 'Async'
		public async override void Close()
#pragma warning restore RCS1046 // Async method names should end with 'Async'
		{
			ActualState = ConnectionState.Disconnecting;
			await Task.Run(() => this.Disconnect());

			ActualState = ConnectionState.Close;
			this.ProxyPort = -1;
		}

		protected override void ResolveUriAndPort()
		{
			RoyalConnection connection = this.ConnectionItem;
			string resolvedUri = string.Empty;

			// get real target Uri
			connection.TemporaryAction(() =>
			{
				try
				{
					resolvedUri = (connection as RoyalWebConnection).ReplaceDynamicMarkersInUri(this);
				}
				catch
				{
					resolvedUri = connection.URI;
				}
			});

			Uri targetUri = new Uri(resolvedUri);

			// set default port for method
			int port = targetUri.Port > 0 ? targetUri.Port : connection.GetTempPropertyValue(PortPropertyName, 0);

			connection.SetTempPropertyValue(nameof(RoyalConnection.URI), resolvedUri);
			connection.SetTempPropertyValue(PortPropertyName, port);

			this.ActualUri = resolvedUri;
			this.ActualPort = port;
			this.OriginalUri = resolvedUri;
			this.OriginalPort = port;

			App.WriteToLog($"Try to resolve {connection.Name} to {this.OriginalUri}:{this.OriginalPort}.", "", "WebConnectionViewModel.ResolveUriAndPort", RoyalLogEntry.Severities.Debug, connection, details: "Resolve target by using SSH Gateway");
		}

		protected override void OpenTunnel(RoyalGatewayBase secureGateway)
		{
#if __IOS__ || __ANDROID__
			// do not use this behavior for desktop applications
			_connectionItem.TemporaryAction(() => _connectionItem.ProxyMode = ProxyModes.NativeMobile);
#endif

			if (Device.RuntimePlatform == RtmDefines.TargetsAndroid)
			{
				// enable local proxy
#if __ANDROID__
				ProxyPort = DiagnosticsLogger.Instance.OpenTunnel(_connectionItem.ID, new TunnelConfig("127.0.0.1", 0) { IsProxy = true });
#endif
			}
			else if (Device.RuntimePlatform == RtmDefines.TargetsIOS)
			{
				Uri u = new Uri(this.OriginalUri);

				// apply tunnelling by changing url and port
				this.ActualPort = DiagnosticsLogger.Instance.OpenTunnel(this.ConnectionItem.ID, new TunnelConfig(u.Host, this.OriginalPort));

				// modify native uri
				this.ActualUri = $"{u.Scheme}://127.0.0.1:{ActualPort}{u.PathAndQuery}";
			}
		}

		// This method returns the script to fill the form in javascript
		public string GetAutoFillContentScript()
		{
			string scriptContent = null;
			_connectionItem.TemporaryAction(() => scriptContent = RoyalScriptBuilder.GetPageFormFillScript(_connectionItem, true,
				_connectionItem.GetCredentialInfo(this.CredentialInfo), _connectionItem.AutoFillDelay, this));
			return scriptContent;
		}

		public string GetAutoFillExecutionScript()
		{
			string scriptContent = null;
			_connectionItem.TemporaryAction(() => scriptContent = RoyalScriptBuilder.GetPageFormFillExecutionScript(_connectionItem,
				_connectionItem.GetCredentialInfo(this.CredentialInfo), _connectionItem.AutoFillDelay, this));
			return scriptContent;
		}

		public bool WasAutoFillSuccessful(string json)
		{
			try
			{
				return LorroFen.BrowserExtensions.AutoFillResult.FromJson(json).Success;
			}
			catch
			{
				// the return value was not a dictionary, so by definition the autofill was not successful
				return false;
			}
		}
	}
}
