/*
 * Launches a stored connection according to its runtime type. Web connections open their URI
 * directly. RDS, VNC and SSH connections go through a settings template, which can hand off to a
 * connection view model resolved by type name, produce a file that subclasses save and open, or
 * produce a URI to open. Before a template launch, the password is checked for breach counts, may
 * be copied to the clipboard after a user dialog, and is then substituted into the template by the
 * replacer. The most recently launched connection is kept so that URL launch errors can be logged
 * and shown against it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ValviRex.Security.HaveIBeenPwned;
using TaltaBex;
using MelteNex.XF.Connections;
using MelteNex.XF.Models;
using MelteNex.XF.Settings;
using MelteNex.XF.Views;
using RoyalUtilities.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers
{
	/// <summary>
	/// Subclasses supply file saving and opening; LaunchUrl is virtual and may also be replaced.
	/// </summary>
	public abstract class LauncherBase : XF.Interfaces.ILauncher
	{
		public abstract Task<string> SaveFile(string content, string filename);

		public abstract Task<bool> LaunchFile(string filename, string mimetype, ToolbarItem anchorButton);

		/// <summary>
		/// Overwritten by every LaunchConnection call and read only by LaunchUrl's error path, so a
		/// direct LaunchUrl call reports against whichever connection was launched last.
		/// </summary>
		private RoyalConnection _launchedConnection;

		private readonly MelteNex.XF.Settings.SettingsProviderBase _settings;
		protected MelteNex.XF.Settings.SettingsProviderBase Settings { get { return _settings; } }

		private readonly VariableReplacer _replacer;

		protected VariableReplacer Replacer { get { return _replacer; } }

		private readonly HaveIBeenPwnedClient _hibpClient;

		public LauncherBase(MelteNex.XF.Settings.SettingsProviderBase settings, VariableReplacer replacer, HaveIBeenPwnedClient hibpClient)
		{
			_settings = settings;
			_replacer = replacer;
			_hibpClient = hibpClient;
		}

		/// <summary>
		/// Returns false for any other connection type. The identifier and MIME type differ per
		/// kind and flow into the saved file name and the LaunchFile call.
		/// </summary>
		public async Task<bool> LaunchConnection(RoyalConnection connection, ToolbarItem anchorButton = null, Dictionary<string, string> analyticsProperties = null)
		{
			_launchedConnection = connection;

			if (connection is RoyalWebConnection)
			{
				return await LaunchUrl(connection.URI);
			}
			else if (connection is RoyalRDSConnection)
			{
				return await LaunchEmbedded(connection, "MS RDP Connection", "royalrdscredmgrv2", anchorButton, analyticsProperties);
			}
			else if (connection is RoyalVNCConnection)
			{
				return await LaunchEmbedded(connection, "VNC Connection", "royalvnccredmgrv2", anchorButton, analyticsProperties);
			}
			else if (connection is RoyalSSHConnection)
			{
				return await LaunchEmbedded(connection, "Remote Desktop SSH Session", "SSHConnectSessionv2", anchorButton, analyticsProperties);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true only when a CreateTemplateFile or ExecuteURI launch reports success. Other
		/// mode, a missing template or credentials, and cancellation all return false.
		/// </summary>
		private async Task<bool> LaunchEmbedded(RoyalConnection connection, string identifier, string mimeType, ToolbarItem anchorButton, Dictionary<string, string> analyticsProperties)
		{
			var template = this.Settings.GetTemplate(connection);
			if (template == null) return false;

			try
			{
				var credentials = await connection.GetMostSpecificCredentials();
				if (credentials == null) return false;

				// A positive count only logs a warning; the launch continues regardless.
				var pwnedCount = await _hibpClient.GetPasswordPwnedCount(credentials.Password);
				if (pwnedCount > 0)
					Logger.Log($"Security Warning: The current password of this connection was found in {pwnedCount:#,0} compromised password databases.", null, "LaunchEmbedded", RoyalLogEntry.Severities.Warning, connection);

				if (template.TemplateMode == TemplateModes.Other)
				{
					if (!string.IsNullOrEmpty(template.ImplementationFullType))
					{
						ConnectionViewModel newConnection = null;
						try
						{
							var type = Type.GetType(template.ImplementationFullType);

							// Type.GetType returns null for an unknown name, so resolution then
							// throws and the exception is logged here.
							newConnection = (ConnectionViewModel)App.ServiceProvider.GetRequiredService(type);
							newConnection.ConnectionItem = connection;
							// This subscription is removed by the handler once the Close state
							// arrives.
							newConnection.ConnectionStateChanged += ConnectionViewModel_ConnectionStateChanged;
						}
						catch (Exception ex)
						{
							Logger.Log($"Cannot instantiate connection handler of type '{template.ImplementationFullType}'.", null, null, RoyalLogEntry.Severities.Information, exception: ex);
						}

						try
						{
							await newConnection.PrepareConnection(true);
							await newConnection.ConnectAsync();
						}
						catch (OperationCanceledException)
						{
							// Cancellation closes the view model; any other error is only logged.
							newConnection.Close();
						}
						catch (Exception ex)
						{
							Logger.Log($"Cannot launch new connection for '{connection.Name}' with template '{template.DisplayName}'. Connection Type: '{template.ImplementationFullType}'.", null, null, RoyalLogEntry.Severities.Information, exception: ex);
						}

						newConnection = null;
					}
					else
					{
						Logger.Log($"Template '{template.DisplayName}' is set to Other, but has no Connection Type specified.", null, null, RoyalLogEntry.Severities.Information);
					}

					return false;
				}

				var launchContents = credentials.Password;
				// A false result means the user cancelled the options dialog, which stops the
				// launch before the template is resolved.
				var passwordLaunched = await LaunchPassword(launchContents, template, this.Settings);

				if (!passwordLaunched) return false;

				string dynamicTemplate = null;

				// Resolution runs inside the connection's temporary mode, which is ended right
				// after. The last argument tells the replacer whether the result is used as a URI.
				connection.TemporaryAction(() =>
				{
					dynamicTemplate = this.Replacer.GetResolvedTemplate(template.Template, connection, credentials, template.StripRDGInfoStartingAtString, template.TemplateMode == TemplateModes.ExecuteURI);
				});
				connection.EndTemporaryMode(true);

				Logger.Log($"Launched connection '{connection.ObjectType}' '{connection.Name}' from template {template.DisplayName}.", ValidateLaunchContents(launchContents), "LaunchEmbedded", RoyalLogEntry.Severities.Information, connection);

				// When no dictionary is passed, nothing is recorded. Dictionary.Add throws on an
				// existing key, so callers pass one without a Template entry.
				analyticsProperties?.Add("Template", template.DisplayName);

				switch (template.TemplateMode)
				{
					case TemplateModes.CreateTemplateFile:
						// With ID 42 and an RDS connection, the file is named "42-MS RDP
						// Connection.rtsz".
						var savedPath = await SaveFile(dynamicTemplate, $"{connection.ID}-{identifier}.rtsz");
						return await LaunchFile(savedPath, mimeType, anchorButton);
					case TemplateModes.ExecuteURI:
						return await LaunchUrl(dynamicTemplate);
					default:
						return false;
				}
			}
			catch (OperationCanceledException)
			{
			}

			return false;
		}

		/// <summary>
		/// A Disconnect state closes the view model, which leads to Close. On Close the handler
		/// unsubscribes and, if this view model is the page's current connection, disconnects the
		/// page.
		/// </summary>
		private async void ConnectionViewModel_ConnectionStateChanged(object sender, XF.Connections.ConnectionStateChangedEventArgs e)
		{
			var connectionViewModel = (ConnectionViewModel)sender;

			if (e.ConnectionState == Connections.ConnectionState.Disconnect)
			{
				connectionViewModel.Close();
			}
			else if (e.ConnectionState == Connections.ConnectionState.Close)
			{
				connectionViewModel.ConnectionStateChanged -= this.ConnectionViewModel_ConnectionStateChanged;

				if (ConnectionsPage.ViewModel?.CurrentConnection == sender)
				{
					await ConnectionsPage.ViewModel.Disconnect();
				}
			}
		}

		/// <summary>
		/// Returns true to continue the launch. An empty password or a template that does not allow
		/// copying skips the dialog entirely.
		/// </summary>
		private async Task<bool> LaunchPassword(string content, MelteNex.XF.Settings.TemplateEntry template, MelteNex.XF.Settings.SettingsProviderBase settings)
		{
			if (string.IsNullOrEmpty(content))
				return true;

			if (!template.CopyPasswordPossible)
				return true;

			var copyOptions = settings.UserData.GetPasswordOptions(template);
			if (!copyOptions.HasFlag(CopyPasswordOptions.DontShowPopup))
			{
				var userResult = await PasswordOptionsDialog.DisplayPassphraseOptions(copyOptions);
				if (userResult == CopyPasswordOptions.Cancelled)
					return false;

				// The settings are written only when the user changed the options, so an unchanged
				// dialog leaves storage untouched.
				if (userResult != copyOptions)
				{
					settings.UserData.SavePasswordOptions(template, userResult);
					settings.Write();
					copyOptions = userResult;
				}
			}

			if (copyOptions.HasFlag(CopyPasswordOptions.CopyPassword))
			{
				Clipboard.SetTextAsync(content);
			}

			return true;
		}

		public virtual Task<bool> LaunchUrl(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out var parsedUri))
			{
				url = "http://" + url;
				if (!Uri.TryCreate(url, UriKind.Absolute, out parsedUri))
				{
					return Task.FromResult(false);
				}
			}

			// Bridges the main-thread work to the returned task. It completes with true after
			// opening, or with false after the error alert has been dismissed.
			var tcs = new TaskCompletionSource<bool>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					// Falls back to Device.OpenUri when Essentials reports that it cannot open the
					// URI.
					if (await Launcher.CanOpenAsync(parsedUri))
					{
						await Launcher.OpenAsync(parsedUri);
					}
					else
					{
						Device.OpenUri(parsedUri);
					}
					tcs.SetResult(true);
				}
				catch (Exception ex)
				{
					Logger.Log($"Error while launching URL Scheme '{parsedUri.Scheme}'.", null, "LaunchUrl", RoyalLogEntry.Severities.Error, _launchedConnection, ex);
					await App.Current.MainPage.DisplayAlert(_launchedConnection?.Name, string.Format(AppResources.LaunchUrlErrorMessage, AppInfo.Name), AppResources.Cancel);
					tcs.SetResult(false);
				}
			});
			return tcs.Task;
		}

		/// <summary>
		/// Produces the detail text for the launch log entry. A note is returned when the content
		/// is empty or when URL encoding would change it, and null otherwise. For example, "a b"
		/// encodes to "a+b" and so gets a note, while "abc" is unchanged and gives null.
		/// </summary>
		private string ValidateLaunchContents(string content)
		{
			if (string.IsNullOrEmpty(content))
			{
				return "The password provided will not work because it does contain characters that do not display the most accurately in a URL scheme. This means it's highly recommended to copy & paste the launch contents into your launch URL scheme";
			}
			if (content != WebUtility.UrlEncode(content))
			{
				return "Your URI contains an '<encrypt>' instruction and too few '<decrypt>'. Decrypt instructions should only appear in Template settings.";
			}
			return null;
		}
	}
}
