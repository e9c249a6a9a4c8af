/*
 * Loads log entries through a log service, shows them newest first in a data grid, and offers
 * commands to copy one entry to the clipboard, clear all entries after confirmation, and export
 * the log as a gzip file. The constructor wires the commands and subscribes HandleQueryResults to
 * the service's QueryResponded event before the first Refresh. HandleQueryResults fills ListData
 * and resets IsBusy on both the success and the failure path. Export and GetCompressedLogFile save
 * the compound log store, read the direct-file store's log file, gzip it in memory and hand the
 * written file to the launcher.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services.Management;
using MelteNex.XF.Services.Settings;
using MelteNex.XF.ViewModels.Management;
using XLabs.Ioc;

namespace MelteNex.XF.ViewModels.Settings
{
	public class LogViewModel : DataGridViewModelBase<LogService, LogEntryViewModel>, INavigatable
	{
		public string NavigationKey => "Log";

		private IFileOperations File { get; }

		private ILauncher Launcher { get; }

		private IClipboardService ClipboardService { get; }

		/// <summary>
		/// Command to clear all log entries
		/// </summary>
		public Command ClearCommand { get; set; }

		public Command ExportCommand { get; }

		public LogViewModel(IFileOperations file, ILauncher launcher, IClipboardService clipboardService)
		{
			//set fields
			File = file;
			Launcher = launcher;
			ClipboardService = clipboardService;

			//set commands
			ShowDetailsCommand = new Command<LogEntryViewModel>(ShowDetails, CanShowDetails);
			CopyCommand = new Command<LogEntryViewModel>(Copy, CanCopy);
			ExportCommand = new Command<ToolbarItem>(Export);
			ClearCommand = new Command(Clear, CanClear);

			//initialize log service
			service = new LogService();
			// The handler is attached before Refresh below, so the response to the first load is
			// not missed.
			service.QueryResponded += HandleQueryResults;

			//refresh on open
			Refresh();
		}

		#region Event Handlers

		private void HandleQueryResults(object sender, TableResultEventArgsBase e)
		{
			// The cast expects the service to report RoyalLogEntry tables; any other argument type
			// throws InvalidCastException here.
			var t = (TableResultEventArgs<RoyalLogEntry>)e;

			//handle no results
			if (t.Table == null)
			{
				var message = e.ErrorDetails;
				// For example, details "Query failed" with exception message "disk full" become
				// "Query failed: disk full"; a blank or absent exception message leaves the
				// details unchanged.
				if (!string.IsNullOrWhiteSpace(e.Exception?.Message)) message = message + $@": {e.Exception.Message}";
				AlertDialogService.Show(e.ErrorCaption, message, CancelButtonText.Value);
				// Without this reset on the error path, the view would stay busy after a failed
				// query.
				IsBusy = false;
				return;
			}

			//save logs
			var tab = t.Table.OrderByDescending(a => a.TimeStamp).Select(a => new LogEntryViewModel(a)).ToList();
			ListData = tab;

			//select first row
			if (SelectedItem == null)
				SelectedItem = ListData.Count > 0 ? ListData[0] : null;

			IsBusy = false;
		}

		#endregion

		#region Commands

		private async void Export(ToolbarItem imageButton)
		{
			var bytes = GetCompressedLogFile();
			AnalyticsHandler.Alert("Exporting logs", string.Format("Compressed log size: {0} bytes", bytes.Length));

			var fn = File.ToAbsolutePath(Path.Combine(File.CacheDir, "Royal TSD Lite Logs.gz"));
			// The export always uses one fixed name in the cache directory, so any earlier export
			// is deleted before the new bytes are written.
			if (File.Exists(fn)) File.Delete(fn);
			await File.WriteAllBytesAsync(fn, bytes);
			await Launcher.LaunchFile(fn, "application/gzip", imageButton);
		}

		/// <summary>
		/// Returns flag to enable/disable <see cref="ClearCommand"/>
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private bool CanClear(object arg) => ListData.Count > 0;

		/// <summary>
		/// Command to delete all log entries
		/// </summary>
		private async void Clear(object obj)
		{
			var result = await ConfirmDialogService.ShowAsync(AppResources.Title_ClearLog, AppResources.Message_ClearLog, AppResources.Button_Clear, CancelButtonText.Value);
			// If the user cancels, nothing is cleared and no refresh happens.
			if (result)
			{
				//remove log entries from DB
				service.ClearLog();

				//log
				AnalyticsHandler.Alert($"Logs removed from storage", null);

				// Reloading shows the emptied log and lets CanClear see the new count.
				Refresh();
			}
		}

		/// <summary>
		/// Copies the given log entry to clipboard
		/// </summary>
		/// <param name="log"></param>
		protected override void Copy(LogEntryViewModel log)
		{
			var sb = new StringBuilder();
			sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Event, log.Event);
			sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Category, log.Category);
			sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Severity, log.Severity);
			sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Date, log.Date);
			sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Target, log.Target);
			// Exception fields are added only for entries that have an exception, and machine and
			// caller details only when HasDetails is set, so the copied text has five to
			// twenty-one lines.
			if (log.HasException)
			{
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_Exception, log.ExceptionMessage);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_InnerException, log.innerMessage);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_StackTrace, log.StackTrace);
			}
			if (log.HasDetails)
			{
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_HostName, log.Hostname);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_SourceIP, log.SourceIpAddress);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_ErrorTime, log.ErrorTime);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_IsUser, log.IsUser);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_UserName, log.UserName);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_MachineName, log.MachineName);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_OperatingSystem, log.OperatingSystem);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_AppVersion, log.AppVersion);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_ProcessId, log.ProcessId);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_ThreadId, log.ThreadId);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_MemberName, log.MemberName);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_FilePath, log.FilePath);
				sb.AppendFormat("{0}: {1}" + Environment.NewLine, AppResources.Label_LineNumber, log.LineNumber);
			}

			ClipboardService.CopyText(sb.ToString());
		}

		#endregion

		#region Methods

		public static byte[] GetCompressedLogFile()
		{
			var compound = LogStoreFactory.GetCompoundStore();
			// The store is saved before the log file is read, so the bytes read below reflect the
			// state after this save.
			compound.Save(true);
			var file = LogStoreFactory.GetCompoundStore().LogStores.GetLogStore<RoyalLogStoreDirectFile>();

			var files = Resolver.Resolve<IFileOperations>();
			// A missing log file yields an empty array, which still compresses to a valid, empty
			// gzip stream.
			var input = files.Exists(file.LogFileFullName) ? files.ReadAllBytes(file.LogFileFullName) : new byte[0];

			return Compress(input);
		}

		private static byte[] Compress(byte[] input)
		{
			using (var output = new MemoryStream()) {
				// The gzip stream must be disposed before ToArray so its final block and footer
				// are flushed; MemoryStream.ToArray still works after the gzip stream closes it.
				using (var gZipStream = new GZipStream(output, CompressionMode.Compress))
					gZipStream.Write(input, 0, input.Length);

				return output.ToArray();
			}
		}
		#endregion
	}
}
