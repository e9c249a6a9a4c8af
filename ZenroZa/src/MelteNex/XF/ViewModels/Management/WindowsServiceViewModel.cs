/*
 * Turns a service model into a read-only row for display. The constructor copies each field once,
 * then derives a highlight level and a formatted install date from the copied values.
 */
using System;
using System.Linq;
using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
	public class WindowsServiceViewModel : ViewModel
	{
		#region Properties

		public bool AcceptPause { get; }
		public bool AcceptStop { get; }
		public string Caption { get; }
		public uint CheckPoint { get; }
		public string CreationClassName { get; }
		public string Description { get; }
		public bool DesktopInteract { get; }
		public string DisplayName { get; }
		public string ErrorControl { get; }
		public uint ExitCode { get; }
		public DateTime? InstallDate { get; }
		public string Name { get; }
		public string PathName { get; }
		public uint ProcessId { get; }
		public string ServiceType { get; }
		public string StartMode { get; }
		public string StartName { get; }
		public bool Started { get; }
		public string State { get; }
		public string Status { get; }
		public string SystemName { get; }
		public string ComputerName { get; }

		/// <summary>
		/// Only the constructor's state checks set this. When neither check matches, it keeps the
		/// enum's default value.
		/// </summary>
		public ServiceState Highlight { get;}
		public string InstallDateString { get; }

		#endregion


		#region Constructors

		public WindowsServiceViewModel(WindowsServiceModel model)
		{
			AcceptPause = model.AcceptPause;
			AcceptStop = model.AcceptStop;
			Caption = model.Caption;
			CheckPoint = model.CheckPoint;
			CreationClassName = model.CreationClassName;
			Description = model.Description;
			DesktopInteract = model.DesktopInteract;
			DisplayName = model.DisplayName;
			ErrorControl = model.ErrorControl;
			ExitCode = model.ExitCode;
			InstallDate = model.InstallDate;
			Name = model.Name;
			PathName = model.PathName;
			ProcessId = model.ProcessId;
			ServiceType = model.ServiceType;
			StartMode = model.StartMode;
			StartName = model.StartName;
			Started = model.Started;
			State = model.State;
			Status = model.Status;
			SystemName = model.SystemName;
			ComputerName = model.ComputerName;
			// Exact, case-sensitive matches pick the highlight. A stopped service whose StartMode
			// is "Disabled" gets NotOK; otherwise a State containing "Running" gets Warning. A
			// stopped service with StartMode "Manual" and State "Stopped" matches neither.
			// StartMode must be non-null when Started is false, and State must be non-null when
			// the first check fails.
			if (!Started && StartMode.Equals("Disabled"))
			{
				Highlight = ServiceState.NotOK;
			}
			else if (State.Contains("Running"))
			{
				Highlight = ServiceState.Warning;
			}
			// A missing install date stays null instead of being formatted.
			InstallDateString = InstallDate == null ? null : Extensions.DateTimeExtension.ToPrettyString(InstallDate.Value);
		}

		#endregion
	}
}
