using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.AppCenter.Analytics;

namespace TaltaBex
{
	/// <summary>
	/// The app-wide log call: builds an entry and adds it to the compound log store, which applies the
	/// logging level.
	/// </summary>
	public static class AppLog
	{
		public static void Log(string message, string details = null, string source = null, RoyalLogEntry.Severities severity = RoyalLogEntry.Severities.Information, RoyalBase obj = null, Exception ex = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			var store = LogStoreFactory.GetCompoundStore();
			var entry = new RoyalLogEntry { Message = message ?? string.Empty, Details = details ?? string.Empty, Severity = severity };
			entry.LocalHost = Environment.MachineName;
			entry.LocalUser = Environment.UserName;
			entry.OperatingSystem = RuntimeInformation.OSDescription;
			entry.AppVersion = Xamarin.Essentials.AppInfo.VersionString;
			entry.ProcessID = Environment.ProcessId;
			entry.ThreadID = Environment.CurrentManagedThreadId;
			entry.MemberName = memberName;
			entry.FilePath = sourceFilePath;
			entry.LineNumber = sourceLineNumber;
			if (!string.IsNullOrEmpty(source))
				entry.Action = source;
			if (obj != null)
			{
				entry.ObjectID = obj.ID.ToString();
				entry.ObjectDisplayName = obj.Name ?? string.Empty;
				entry.ObjectType = obj.GetType().Name;
				entry.ObjectFullName = (obj.Parent?.GetPath(RoyalBase.PathTypes.FullPath) + "/" + obj.Name).TrimStart('/');
				entry.DocumentID = obj.GetDocument()?.ID.ToString();
			}
			if (ex != null)
			{
				entry.ExceptionMessage = ex.Message;
				entry.InnerExceptionMessage = ex.InnerException?.Message;
				entry.StackTrace = ex.StackTrace;
				if (string.IsNullOrWhiteSpace(entry.Message))
					entry.Message = ex.Message;
				entry.Details = string.IsNullOrWhiteSpace(entry.Details) ? ex.ToString() : $"{entry.Details}{Environment.NewLine}{ex}";
			}
			if (store.LoggingLevel >= RoyalLogEntry.Severities.Debug)
				entry.Message = $"[{Path.GetFileNameWithoutExtension(sourceFilePath?.Replace('\\', '/'))} {memberName}:{sourceLineNumber}] {entry.Message}";
			store.Add(entry);
		}

		public static void LogCategoryScoped(string message, string details, string category, RoyalLogEntry.Severities severity, RoyalBase obj = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			Log(message, details, category, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}

	public static class RoyalLogging
	{
		public static void AddLogEntry(string message, string details, string source, RoyalLogEntry.Severities severity, RoyalBase obj = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}

	public static class LogFile
	{
		public static void Log(string message, string details, string source, RoyalLogEntry.Severities severity, RoyalBase obj = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}

	public class RoyalLog
	{
		static readonly RoyalLog instance = new RoyalLog();

		public static RoyalLog Get()
		{
			return instance;
		}

		public void Add(string message, string details, string source, RoyalLogEntry.Severities severity, RoyalBase obj = null, System.Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}

		public static void Entry(string message, string details, string source, RoyalLogEntry.Severities severity, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, null, null, memberName, sourceFilePath, sourceLineNumber);
		}

		public static void Exception(string message, string details, string source, RoyalLogEntry.Severities severity, RoyalBase obj, System.Exception exception, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}

	public static class RoyalLogFileService
	{
		public static void Log(string key, string value, string topic, RoyalLogEntry.Severities severity, RoyalBase model, string sourceFilePath, Exception exception = null, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(value, key, topic, severity, model, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}

	/// <summary>
	/// Analytics: events are sent only while the user allows crash reports.
	/// </summary>
	public interface IAppCenterService
	{
		void TrackError(Exception exception, string message, string installId);
	}

	public static class RUConfig
	{
		static readonly string installId = Guid.NewGuid().ToString("N");

		/// <summary>An id for this run of the app that names neither the user nor the device</summary>
		public static string GuidStrAnonymized() => installId;
	}

	public class AnalyticsService : IAppCenterService
	{
		static readonly AnalyticsService instance = new AnalyticsService();

		public bool Enabled { get; set; }

		public static AnalyticsService Get()
		{
			return instance;
		}

		public void TrackEvent(string category, string action, string label, params string[] extra)
		{
			if (!Enabled)
				return;

			Analytics.TrackEvent(string.Join(" | ", new[] { category, action, label }) + (extra.Length > 0 ? " | " + string.Join(" | ", extra) : string.Empty));
		}

		public void TrackError(Exception exception, string message, string installId)
		{
			TrackEvent("Error", message, installId, exception?.GetType().Name ?? string.Empty);
		}

		public void TrackEvent(string name, IDictionary<string, string> properties)
		{
			TrackEvent(name, string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")), null);
		}
	}

	public static class AppCenterHelper
	{
		public static readonly AnalyticsService instance = AnalyticsService.Get();
	}

	public static class AppCenterService
	{
		public static AnalyticsService GetService() => AnalyticsService.Get();
	}

	public static class AnalyticsHandler
	{
		public static void Alert(string name, string details) => AnalyticsService.Get().TrackEvent(name, details, null);
	}
}

namespace RoyalUtilities.Logging
{
	public static class Logger
	{
		public static void Log(string message, string details, string source, TaltaBex.RoyalLogEntry.Severities severity, TaltaBex.RoyalBase obj = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			TaltaBex.AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}
	}
}
