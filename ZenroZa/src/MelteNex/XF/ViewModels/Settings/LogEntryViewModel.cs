/*
 * Wraps one RoyalLogEntry as a bindable object whose values are read once. The constructor copies
 * the entry's fields into plain properties, then derives HasConnectionInfo, HasObjectInfo and the
 * formatted DateTime text from the copied values, so those three are stored results. HasException,
 * SeverityName and the many read-only alias properties are instead evaluated on every read and
 * forward to another property of this class. A later change to a copied property therefore shows
 * through its aliases but not through the stored flags or the date text.
 */
using System;
using TaltaBex;
using MelteNex.XF.Extensions;

namespace MelteNex.XF.ViewModels.Settings
{
   /// <summary>
   /// Read-only snapshot of one log entry, filled once by the constructor. The setters raise no
   /// change notifications, so assigning a property later does not refresh a bound view.
   /// </summary>
   public class LogEntryViewModel : ViewModel
   {
      private string _entryID;

      public string EntryID
      {
         get { return _entryID; }
         set { _entryID = value; }
      }

      /// <summary>
      /// The raw timestamp is kept alongside the preformatted DateTime string. Change one and the
      /// other stays as it was.
      /// </summary>
      private System.DateTime _timeStamp;

      /// <summary>
      /// Written as System.DateTime because inside this class the bare name DateTime refers to the
      /// string property declared further down, not to the struct type.
      /// </summary>
      public System.DateTime TimeStamp
      {
         get { return _timeStamp; }
         set { _timeStamp = value; }
      }

      private RoyalLogEntry.Severities _severity;

      /// <summary>
      /// SeverityName reads this property on each access, so assigning Severity later is reflected
      /// there even though no notification is raised.
      /// </summary>
      public RoyalLogEntry.Severities Severity
      {
         get { return _severity; }
         set { _severity = value; }
      }

      private string _localHost;

      /// <summary>
      /// One host value serves four names: HasConnectionInfo reads it in the constructor, and
      /// ClientMachineName, MachineName and Hostname all forward to it.
      /// </summary>
      public string LocalHost
      {
         get { return _localHost; }
         set { _localHost = value; }
      }

      private string _localUser;

      public string LocalUser
      {
         get { return _localUser; }
         set { _localUser = value; }
      }

      private string _remoteURI;

      public string RemoteURI
      {
         get { return _remoteURI; }
         set { _remoteURI = value; }
      }

      private string _remoteUser;

      public string RemoteUser
      {
         get { return _remoteUser; }
         set { _remoteUser = value; }
      }

      private string _objectID;

      /// <summary>
      /// HasObjectInfo is decided from this value in the constructor, and ObjectId below is a
      /// read-only alias of it with different casing.
      /// </summary>
      public string ObjectID
      {
         get { return _objectID; }
         set { _objectID = value; }
      }

      private string _objectDisplayName;

      public string ObjectDisplayName
      {
         get { return _objectDisplayName; }
         set { _objectDisplayName = value; }
      }

      private string _objectType;

      public string ObjectType
      {
         get { return _objectType; }
         set { _objectType = value; }
      }

      private string _customField1;

      /// <summary>
      /// The ten custom fields are copied one to one from the entry's CustomField1 to
      /// CustomField10, with no mapping or trimming.
      /// </summary>
      public string CustomField1
      {
         get { return _customField1; }
         set { _customField1 = value; }
      }

      private string _customField2;

      public string CustomField2
      {
         get { return _customField2; }
         set { _customField2 = value; }
      }

      private string _customField3;

      public string CustomField3
      {
         get { return _customField3; }
         set { _customField3 = value; }
      }

      private string _customField4;

      public string CustomField4
      {
         get { return _customField4; }
         set { _customField4 = value; }
      }

      private string _customField5;

      public string CustomField5
      {
         get { return _customField5; }
         set { _customField5 = value; }
      }

      private string _customField6;

      public string CustomField6
      {
         get { return _customField6; }
         set { _customField6 = value; }
      }

      private string _customField7;

      public string CustomField7
      {
         get { return _customField7; }
         set { _customField7 = value; }
      }

      private string _customField8;

      public string CustomField8
      {
         get { return _customField8; }
         set { _customField8 = value; }
      }

      private string _customField9;

      public string CustomField9
      {
         get { return _customField9; }
         set { _customField9 = value; }
      }

      private string _customField10;

      public string CustomField10
      {
         get { return _customField10; }
         set { _customField10 = value; }
      }

      private string _action;

      public string Action
      {
         get { return _action; }
         set { _action = value; }
      }

      private string _message;

      public string Message
      {
         get { return _message; }
         set { _message = value; }
      }

      private string _details;

      public string Details
      {
         get { return _details; }
         set { _details = value; }
      }

      private string _userComment;

      /// <summary>
      /// The constructor never assigns UserComment, so it stays null unless set afterwards.
      /// </summary>
      public string UserComment
      {
         get { return _userComment; }
         set { _userComment = value; }
      }

      private bool _hasConnectionInfo;

      /// <summary>
      /// Stored rather than computed, so it keeps the constructor's result even if LocalHost,
      /// RemoteURI or RemoteUser are changed later; HasDetails reads this stored value.
      /// </summary>
      public bool HasConnectionInfo
      {
         get { return _hasConnectionInfo; }
         set { _hasConnectionInfo = value; }
      }

      private bool _hasObjectInfo;

      public bool HasObjectInfo
      {
         get { return _hasObjectInfo; }
         set { _hasObjectInfo = value; }
      }

      /// <summary>
      /// Computed on every read from the enum name, so it always matches Severity.
      /// </summary>
      public string SeverityName { get { return Severity.ToString(); } }

      private string _dateTime;

      public string DateTime
      {
         get { return _dateTime; }
         set { _dateTime = value; }
      }

      public string LogObjectFullName { get; set; }

      public string DocumentId { get; set; }

      public string OperatingSystem { get; set; }

      public string AppVersion { get; set; }

      public int ProcessId { get; set; }

      public int ThreadId { get; set; }

      public string MemberName { get; set; }

      public string FilePath { get; set; }

      public int LineNumber { get; set; }

      public string ExceptionMessage { get; set; }

      /// <summary>
      /// Holds the entry's InnerExceptionMessage under this lowercase name.
      /// </summary>
      public string innerMessage { get; set; }

      public string StackTrace { get; set; }

      /// <summary>
      /// TemplateRef through IsUser are not filled by the constructor, so each stays null unless
      /// assigned afterwards.
      /// </summary>
      public string TemplateRef { get; set; }

      public string EventType { get; set; }

      public string Processor { get; set; }

      public string ClientMachineId { get; set; }

      public string ClientIPEndpoint { get; set; }

      public string ServerLocalMachineName { get; set; }

      public string ServerMachineName { get; set; }

      public string SourceIpAddress { get; set; }

      public string IsUser { get; set; }

      /// <summary>
      /// The read-only properties from here on forward on every read, so they track later
      /// assignments to their source. Example: setting LocalHost to "pc1" makes ClientMachineName,
      /// MachineName and Hostname all return "pc1".
      /// </summary>
      public string LogObject => ObjectDisplayName;

      public string Target => ObjectDisplayName;

      public string ObjectId => ObjectID;

      public string Account => RemoteUser;

      public string ServerName => RemoteURI;

      public string ClientMachineName => LocalHost;

      public string MachineName => LocalHost;

      public string Hostname => LocalHost;

      public string UserName => LocalUser;

      public string Version => AppVersion;

      public string Event => Message;

      public string Category => Action;

      /// <summary>
      /// Forwards to the formatted DateTime string, not to TimeStamp, so it keeps the constructor's
      /// text; ErrorTime below returns the raw TimeStamp instead.
      /// </summary>
      public string Date => DateTime;

      public System.DateTime ErrorTime => TimeStamp;

      /// <summary>
      /// Null and empty both count as no exception. Example: "" gives false, "Timeout" gives true,
      /// and a whitespace-only " " also gives true.
      /// </summary>
      public bool HasException => !string.IsNullOrEmpty(ExceptionMessage);

      /// <summary>
      /// Mirrors the stored HasConnectionInfo and does not look at Details, so an entry with
      /// Details text but no host, URI or remote user gives false.
      /// </summary>
      public bool HasDetails => HasConnectionInfo;

      public LogEntryViewModel(RoyalLogEntry model)
      {
         // Member access on a null model throws NullReferenceException here, before any property
         // is set, so the constructor needs a non-null entry.
         EntryID = model.EntryID;
         TimeStamp = model.TimeStamp;
         Severity = model.Severity;
         RemoteURI = model.RemoteURI;
         RemoteUser = model.RemoteUser;
         ObjectID = model.ObjectID;
         ObjectDisplayName = model.ObjectDisplayName;
         ObjectType = model.ObjectType;
         CustomField1 = model.CustomField1;
         CustomField2 = model.CustomField2;
         CustomField3 = model.CustomField3;
         CustomField4 = model.CustomField4;
         CustomField5 = model.CustomField5;
         CustomField6 = model.CustomField6;
         CustomField7 = model.CustomField7;
         CustomField8 = model.CustomField8;
         CustomField9 = model.CustomField9;
         CustomField10 = model.CustomField10;
         Action = model.Action;
         Message = model.Message;
         Details = model.Details;
         // LocalHost is copied before the flags below are computed; they read this property, so
         // moving the flag lines above this copy would make them see null.
         LocalHost = model.LocalHost;
         LocalUser = model.LocalUser;
         LogObjectFullName = model.ObjectFullName;
         DocumentId = model.DocumentID;
         OperatingSystem = model.OperatingSystem;
         AppVersion = model.AppVersion;
         ProcessId = model.ProcessID;
         ThreadId = model.ThreadID;
         MemberName = model.MemberName;
         FilePath = model.FilePath;
         LineNumber = model.LineNumber;
         ExceptionMessage = model.ExceptionMessage;
         innerMessage = model.InnerExceptionMessage;
         StackTrace = model.StackTrace;

         // True when at least one of LocalHost, RemoteURI and RemoteUser is non-null and
         // non-empty. All three null or empty gives false.
         HasConnectionInfo = !(string.IsNullOrEmpty(LocalHost) && string.IsNullOrEmpty(RemoteURI) && string.IsNullOrEmpty(RemoteUser));
         // A null ObjectID and the empty GUID in its default string form both mean no object. This
         // is an exact string comparison, so an empty GUID written in another format, such as
         // uppercase or with braces, counts as an object.
         HasObjectInfo = ObjectID != null && ObjectID != System.Guid.Empty.ToString();

         // The text is formatted once here and does not follow later changes to TimeStamp.
         DateTime = model.TimeStamp.ToPrettyString();
      }
   }
}
