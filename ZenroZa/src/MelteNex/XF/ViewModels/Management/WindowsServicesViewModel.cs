/*
 * Lists the services of one connection in a data grid and lets the user start, stop or restart the
 * selected one. The constructor builds a WindowsServicesService from the connection, subscribes to
 * its QueryResponded event and wires the three commands. Only then does it call Refresh, so the
 * first response already reaches the handler. Each response either replaces ListData or shows an
 * alert, and it clears IsBusy in both cases; the commands set IsBusy before calling the service.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using TaltaBex;
using MelteNex.XF.Extensions;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Services.Management;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Management
{
	public class WindowsServicesViewModel : DataGridViewModelBase<WindowsServicesService, WindowsServiceViewModel>
	{
		#region Properties

		public RoyalWindowsServicesConnection Model { get; private set; }

		/// <summary>
		/// Calling ChangeCanExecute on every selection change makes bound buttons re-run their
		/// checks. Without it, they would keep the enabled state of the previous row.
		/// </summary>
		public override WindowsServiceViewModel SelectedItem
		{
			get => base.SelectedItem;
			set
			{
				base.SelectedItem = value;
				StartServiceCommand.ChangeCanExecute();
				StopServiceCommand.ChangeCanExecute();
				RestartServiceCommand.ChangeCanExecute();
			}
		}

		public Command StartServiceCommand { get; set; }
		public Command StopServiceCommand { get; set; }
		public Command RestartServiceCommand { get; set; }

		#endregion


		#region Constructors

		public WindowsServicesViewModel(RoyalWindowsServicesConnection model)
		{
			Model = model;
			service = new WindowsServicesService(Model);

			service.QueryResponded += (sender, b) =>
			{
				// The cast assumes the event carries TableResultEventArgs of service models. A
				// null Table is treated as a failure.
				var e = (TableResultEventArgs<WindowsServiceModel>)b;
				if (e.Table != null)
				{
					// Rows are sorted by Caption, and rows with equal captions by DisplayName. The
					// whole list is replaced, not merged.
					ListData = e.Table.Select(a => new WindowsServiceViewModel(a)).OrderBy(a => a.Caption).ThenBy(a => a.DisplayName).ToList();
				}
				else
				{
					// The alert title is ErrorCaption, followed by a new line and the exception
					// message when that message is not blank. Exception must be set whenever Table
					// is null.
					var title = e.ErrorCaption;
					if (!String.IsNullOrWhiteSpace(e.Exception.Message))
						title = title + Environment.NewLine + e.Exception.Message;
					App.MainApplication.PlatformServices.ShowAlert(e.ErrorDetails, title, "OK");
				}
				IsBusy = false;
			};

			StartServiceCommand = new ProVersionCommand<WindowsServiceViewModel>(a =>
			{
				// The action repeats the can-execute check, so a call with a null or already
				// started row does nothing.
				if (CanStart(a))
				{
					IsBusy = true;
					service.StartService(a.ComputerName, a.Name);
				}
			}, a =>
			{
				if (a != null)
				{
					if (!a.Started)
					{
						// Start is offered only when the service is not started and its State is
						// not exactly "Running". For example, Started false with State "Stopped"
						// enables it.
						return a.State != "Running";
					}
				}
				return false;
			});

			StopServiceCommand = new ProVersionCommand<WindowsServiceViewModel>(async a =>
			{
				if (CanStop(a))
				{
					// Stopping needs a Yes in a dialog whose message includes the service caption.
					// A No leaves IsBusy unchanged.
					var result = await App.MainApplication.PlatformServices.ShowAlertAsync(Resources.Strings.WindowsServices_Confirm_Title, string.Format(Resources.Strings.WindowsServices_Action_Stop_Confirmation, a.Caption), Resources.Strings.Yes, Resources.Strings.No);
					if (result)
					{
						IsBusy = true;
						service.StopService(a.ComputerName, a.Name);
					}
				}
			}, a =>
			{
				if (a != null)
				{
					if (a.Started)
					{
						return a.AcceptStop;
					}
				}
				return false;
			});

			RestartServiceCommand = new ProVersionCommand<WindowsServiceViewModel>(async a =>
			{
				// Restart reuses the stop rule: the service must be started and must accept a
				// stop.
				if (CanStop(a))
				{
					var result = await App.MainApplication.PlatformServices.ShowAlertAsync(Resources.Strings.WindowsServices_Confirm_Title, string.Format(Resources.Strings.WindowsServices_Action_Restart_Confirmation, a.Caption), Resources.Strings.Yes, Resources.Strings.No);
					if (result)
					{
						IsBusy = true;
						service.RestartService(a.ComputerName, a.Name);
					}
				}
			}, a =>
			{
				if (a != null)
				{
					if (a.Started)
					{
						return a.AcceptStop;
					}
				}
				return false;
			});


			Refresh();
		}

		#endregion


		#region Methods

		/// <summary>
		/// Writes one "label: value" line per field with localized column names and CRLF endings,
		/// then puts the text on the clipboard. A null InstallDate prints as an empty value.
		/// </summary>
		protected override void Copy(WindowsServiceViewModel service)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_Caption, service.Caption);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_CheckPoint, service.CheckPoint);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_CreationClassName, service.CreationClassName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_Description, service.Description);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_DisplayName, service.DisplayName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_ErrorControl, service.ErrorControl);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_ExitCode, service.ExitCode);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_InstallDate, service.InstallDate);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_Name, service.Name);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_PathName, service.PathName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_ProcessId, service.ProcessId);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_State, service.State);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_Status, service.Status);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_SystemName, service.SystemName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_ComputerName, service.ComputerName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_StartMode, service.StartMode);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_StartName, service.StartName);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_ServiceType, service.ServiceType);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_AcceptPause, service.AcceptPause);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_AcceptStop, service.AcceptStop);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_DesktopInteract, service.DesktopInteract);
			sb.AppendFormat("{0}: {1}\r\n", Resources.Strings.WindowsServices_Column_Started, service.Started);
			Clipboard.SetTextAsync(sb.ToString());
		}

		#endregion


		#region Private methods

		/// <summary>
		/// Matches the stop and restart can-execute predicates. It returns false for null, for a
		/// service that is not started, or for one that does not accept a stop.
		/// </summary>
		private bool CanStop(WindowsServiceViewModel a)
		{
			if (a != null)
			{
				if (a.Started)
				{
					return (a.AcceptStop);
				}
			}
			return false;
		}

		/// <summary>
		/// Matches the start can-execute predicate. It returns true only for a non-null row that is
		/// not started and whose State is not "Running".
		/// </summary>
		private bool CanStart(WindowsServiceViewModel a)
		{
			if (a != null)
			{
				if (!a.Started)
				{
					return a.State != "Running";
				}
			}
			return false;
		}
		#endregion
	}
}
