/*
 * Holds one log record as a mutable bag of fields, plus a static helper that hands logging calls
 * to AppLog. The constructor builds a usable default record: a fresh GUID string as its ID, the
 * local clock time, Information severity, the Process action, and empty strings for most text
 * fields. The auto-properties declared after DBLogWriteRetryCount keep their type defaults. Clone
 * yields a copy whose fields can then be changed without touching the original, and Severities
 * lists the levels an entry can carry.
 */
using System;
using System.Security.Cryptography;

namespace TaltaBex 
{
	public class RoyalLogEntry
	{
		/// <summary>
		/// Action holds the text, not the constant name. For example, ACTION_MANAGEMENTENDPOINT
		/// records "DraroTec".
		/// </summary>
		public const string ACTION_APPLICATION = "Application";
		/// <summary>
		/// Each of these constants is a fixed category string for Action, and the constructor picks
		/// ACTION_PROCESS as the default when a caller sets none.
		/// </summary>
		public const string ACTION_PROCESS = "Process";
		public const string ACTION_CONNECT = "Connect";
		public const string ACTION_DISCONNECT = "Disconnect";
		public const string ACTION_DASHBOARD = "Dashboard";
		public const string ACTION_OVERVIEW = "Overview";
		public const string ACTION_FILE = "File";
		public const string ACTION_EDIT = "Edit";
		public const string ACTION_IMPORT = "Import";
		public const string ACTION_EXPORT = "Export";
		public const string ACTION_GROUPPOLICY = "Group Policy";
		public const string ACTION_LICENSE = "License";
		public const string ACTION_CONNECTIONSMANAGER = "Connections Manager";
		public const string ACTION_PLUGINMANAGER = "Plugin Manager";
		public const string ACTION_PLUGIN = "Plugin";
		public const string ACTION_TASKSMANAGER = "Tasks Manager";
		public const string ACTION_TASK = "Task";
		public const string ACTION_STORE = "Store";
		public const string ACTION_LANGUAGE = "Language";
		public const string ACTION_RESOURCE = "Resource";
		public const string ACTION_SCRIPTING = "Scripting";
		public const string ACTION_EVENTHUB = "Event Hub";
		public const string ACTION_MEMORY = "Memory";
		/// <summary>
		/// The hash marks belong to the value, so any comparison against Action must use this full
		/// string rather than the word DEBUG alone.
		/// </summary>
		public const string ACTION_DEBUG = "##### DEBUG #####";

		public const string ACTION_MANAGEMENTENDPOINT = "DraroTec";
		public const string ACTION_SECUREGATEWAY = "Secure Gateway";

		public const string TopicHttp = "HTTP";

        /// <summary>
        /// These are backing fields for the explicit properties below. Each property reads and
        /// writes its field with no checks, so null strings and any int, including negatives, are
        /// accepted.
        /// </summary>
        private string _entryId;
		private DateTime _timeStamp;
		private RoyalLogEntry.Severities _severity;
		private string _localHost;
		private string _localUser;
		private string _remoteURI;
		private string _remoteUser;
		private int _duration;
		private string _objectId;
		private string _objectDisplayName;
		private string _objectType;
		private string _customField1;
		private string _customField2;
		private string _customField3;
		private string _customField4;
		private string _customField5;
		private string _customField6;
		private string _customField7;
		private string _customField8;
		private string _customField9;
		private string _customField10;
		private string _action;
		private string _message;
		private string _details;
		private string _pluginId;
		private string _pluginName;
		private string _pluginVersion;
		private string _userComment;
		private int _dbLogWriteRetryCount;

		#region Properties

		public string EntryID
		{
			get
			{
				return _entryId;
			}
			set
			{
				_entryId = value;
			}
		}

		public DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				_timeStamp = value;
			}
		}

		public RoyalLogEntry.Severities Severity
		{
			get
			{
				return _severity;
			}
			set
			{
				_severity = value;
			}
		}

		public string LocalHost
		{
			get
			{
				return _localHost;
			}
			set
			{
				_localHost = value;
			}
		}

		public string LocalUser
		{
			get
			{
				return _localUser;
			}
			set
			{
				_localUser = value;
			}
		}

		public string RemoteURI
		{
			get
			{
				return _remoteURI;
			}
			set
			{
				_remoteURI = value;
			}
		}

		public string RemoteUser
		{
			get
			{
				return _remoteUser;
			}
			set
			{
				_remoteUser = value;
			}
		}

		public int Duration
		{
			get
			{
				return _duration;
			}
			set
			{
				_duration = value;
			}
		}

		public string ObjectID
		{
			get
			{
				return _objectId;
			}
			set
			{
				_objectId = value;
			}
		}

		public string ObjectDisplayName
		{
			get
			{
				return _objectDisplayName;
			}
			set
			{
				_objectDisplayName = value;
			}
		}

		public string ObjectType
		{
			get
			{
				return _objectType;
			}
			set
			{
				_objectType = value;
			}
		}

		public string CustomField1
		{
			get
			{
				return _customField1;
			}
			set
			{
				_customField1 = value;
			}
		}

		public string CustomField2
		{
			get
			{
				return _customField2;
			}
			set
			{
				_customField2 = value;
			}
		}

		public string CustomField3
		{
			get
			{
				return _customField3;
			}
			set
			{
				_customField3 = value;
			}
		}

		public string CustomField4
		{
			get
			{
				return _customField4;
			}
			set
			{
				_customField4 = value;
			}
		}

		public string CustomField5
		{
			get
			{
				return _customField5;
			}
			set
			{
				_customField5 = value;
			}
		}

		public string CustomField6
		{
			get
			{
				return _customField6;
			}
			set
			{
				_customField6 = value;
			}
		}

		public string CustomField7
		{
			get
			{
				return _customField7;
			}
			set
			{
				_customField7 = value;
			}
		}

		public string CustomField8
		{
			get
			{
				return _customField8;
			}
			set
			{
				_customField8 = value;
			}
		}

		public string CustomField9
		{
			get
			{
				return _customField9;
			}
			set
			{
				_customField9 = value;
			}
		}

		public string CustomField10
		{
			get
			{
				return _customField10;
			}
			set
			{
				_customField10 = value;
			}
		}

		public string Action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}

		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		public string Details
		{
			get
			{
				return _details;
			}
			set
			{
				_details = value;
			}
		}

		public string PluginID
		{
			get
			{
				return _pluginId;
			}
			set
			{
				_pluginId = value;
			}
		}

		public string PluginName
		{
			get
			{
				return _pluginName;
			}
			set
			{
				_pluginName = value;
			}
		}

		public string PluginVersion
		{
			get
			{
				return _pluginVersion;
			}
			set
			{
				_pluginVersion = value;
			}
		}

		public string UserComment
		{
			get
			{
				return _userComment;
			}
			set
			{
				_userComment = value;
			}
		}

		public int DBLogWriteRetryCount
		{
			get
			{
				return _dbLogWriteRetryCount;
			}
			set
			{
				_dbLogWriteRetryCount = value;
			}
		}

		/// <summary>
		/// The constructor does not assign these auto-properties, so on a new entry the strings are
		/// null and ProcessID, ThreadID and LineNumber are 0, unlike the explicit properties above,
		/// which start as empty strings.
		/// </summary>
		public string ObjectFullName { get; set; }

		public string DocumentID { get; set; }

		public string OperatingSystem { get; set; }

		public string AppVersion { get; set; }

		public int ProcessID { get; set; }

		public int ThreadID { get; set; }

		public string MemberName { get; set; }

		public string FilePath { get; set; }

		public int LineNumber { get; set; }

		public string ExceptionMessage { get; set; }

		public string InnerExceptionMessage { get; set; }

		public string StackTrace { get; set; }

		#endregion

		/// <summary>
		/// Every value here is set through the public property setters. Their order does not
		/// matter, because no setter reads another field.
		/// </summary>
		public RoyalLogEntry()
		{
			// A new GUID string per instance gives each entry its own ID, but Clone copies this
			// value, so an entry and its clone share the same EntryID.
			EntryID = Guid.NewGuid().ToString();
			// DateTime.Now is local time, so stamps taken in different time zones, or on either
			// side of a clock change, are not directly comparable.
			TimeStamp = DateTime.Now;
			Severity = Severities.Information;
			LocalHost = string.Empty;
			LocalUser = string.Empty;
			RemoteURI = string.Empty;
			RemoteUser = string.Empty;
			Duration = 0;
            // ObjectID defaults to the string form of Guid.Empty rather than to an empty string,
            // so a check for "no object" must compare against Guid.Empty.ToString().
            ObjectID = Guid.Empty.ToString();
            ObjectDisplayName = string.Empty;
			ObjectType = string.Empty;
			CustomField1 = string.Empty;
			CustomField2 = string.Empty;
			CustomField3 = string.Empty;
			CustomField4 = string.Empty;
			CustomField5 = string.Empty;
			CustomField6 = string.Empty;
			CustomField7 = string.Empty;
			CustomField8 = string.Empty;
			CustomField9 = string.Empty;
			CustomField10 = string.Empty;
			Action = RoyalLogEntry.ACTION_PROCESS;
			Message = string.Empty;
			Details = string.Empty;
			PluginID = string.Empty;
			PluginName = string.Empty;
			PluginVersion = string.Empty;
			UserComment = string.Empty;
			DBLogWriteRetryCount = 0;
		}
        
		/// <summary>
		/// MemberwiseClone makes a shallow copy. Every field is a string, int, DateTime or enum,
		/// and strings are immutable, so setting a property on the copy never changes the original.
		/// The result is typed as object, so callers cast it back to RoyalLogEntry.
		/// </summary>
		public object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// This builds no RoyalLogEntry itself and passes every argument straight to AppLog.Log.
		/// When a caller omits the last three arguments, the compiler fills them with the calling
		/// member's name, source file path and line number. Passing them explicitly overrides that
		/// location, for example when another helper wraps this method.
		/// </summary>
		public static void WriteLogEntry(string message, string details = null, string source = null, Severities severity = Severities.Information, RoyalBase obj = null, Exception exception = null, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
		{
			AppLog.Log(message, details, source, severity, obj, exception, memberName, sourceFilePath, sourceLineNumber);
		}

		/// <summary>
		/// Ordered from the fewest entries to the most: an entry is kept when its severity is not
		/// above the logging level. Members take implicit values from Activity = 0 up to Verbose = 5.
		/// </summary>
		public enum Severities
		{
			Activity,
			Error,
			Warning,
			Information,
			Debug,
			Verbose,
			/// <summary>
			/// All is given no explicit value, so it takes 6, one past Verbose.
			/// </summary>
			All
		}
	}
}
