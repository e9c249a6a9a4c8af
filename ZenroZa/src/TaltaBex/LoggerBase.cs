/*
 * Routes every severity-specific logging call through one private Log method. That method filters
 * by the Enabled flag and the subclass's LoggingLevel, may prefix the message with thread and
 * call-site details, builds a RoyalLogEntry stamped in UTC, and folds any exception into it. It
 * then hands the entry to the abstract Log(RoyalLogEntry) that subclasses implement. The compiler
 * fills memberName, sourceFilePath and sourceLineNumber at each call site, so callers normally
 * leave them out.
 */
using CytaTro.Utils.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.IO;

namespace TaltaBex
{
    public abstract class LoggerBase : ILogger
    {
        /// <summary>
        /// Subclasses supply this cut-off, and Log compares entry severities against it using the
        /// enum's declared order.
        /// </summary>
        public abstract RoyalLogEntry.Severities LoggingLevel { get; }

        /// <summary>
        /// When false, Log returns before building any entry, whatever the severity.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Each wrapper only fixes the severity, and because the caller-info attributes sit on
        /// these public methods, the captured member, file and line are those of the code that
        /// called them.
        /// </summary>
        public void LogActivity(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Activity, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogDebug(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Debug, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogError(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Error, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogInformation(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Information, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogVerbose(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Verbose, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogWarning(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] String memberName = "", [CallerFilePath] String sourceFilePath = "", [CallerLineNumber] Int32 sourceLineNumber = 0)
        {
            Log(message, details, RoyalLogEntry.Severities.Warning, source, exception, memberName, sourceFilePath, sourceLineNumber);
        }

        private void Log(string message, string details, RoyalLogEntry.Severities severity, string source, Exception exception, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            if (!Enabled)
            {
                return;
            }

            // Ignore only if the message severity level is less than the loggers limit
            if (severity > LoggingLevel)
            {
                return;
            }

            if (LoggingLevel >= RoyalLogEntry.Severities.Debug)
            {
                // Holds an index, not a name; cutting at the last backslash or slash strips both
                // separator styles whatever the platform's own separator is.
                var sourceFileName = sourceFilePath.LastIndexOfAny(new[] { '\\', '/' });

                if (sourceFileName >= 0)
                {
                    sourceFilePath = sourceFilePath.Substring(sourceFileName + 1);
                }

                sourceFilePath = Path.GetFileNameWithoutExtension(sourceFilePath);

                // An asterisk after the thread id marks a background thread.
                string threadIDOrBackGround = Thread.CurrentThread.IsBackground ? "*" : "";

                var activityMeta = string.Format("[Thread: {1}{0} {2} {3}:{4}]", threadIDOrBackGround, Thread.CurrentThread.ManagedThreadId, sourceFilePath, memberName, sourceLineNumber);

                message = string.IsNullOrEmpty(message) ? activityMeta : $"{activityMeta}: {message}";
            }

            var logEntry = new RoyalLogEntry
            {
                Severity = severity,
                Action = source,
                Message = message,
                Details = details,
                TimeStamp = DateTime.UtcNow
            };

            // Must run before the abstract Log so subclasses receive the exception already merged
            // into Message and Details.
            ExtendLogEntryWithException(logEntry, exception);
            Log(logEntry);
        }

        /// <summary>
        /// Does nothing if either argument is null. A blank Message takes the exception's message
        /// when that is not blank, and the exception's full ToString text is appended to Details
        /// after a newline, or becomes Details when it was blank.
        /// </summary>
        protected void ExtendLogEntryWithException(RoyalLogEntry logEntry, Exception exception)
        {

            if (exception != null && logEntry != null)
            {
                if (string.IsNullOrWhiteSpace(logEntry.Message))
                {
                    if (!string.IsNullOrWhiteSpace(exception.Message))
                    {
                        logEntry.Message = exception.Message;
                    }
                }

                if (!string.IsNullOrWhiteSpace(logEntry.Details))
                {
                    logEntry.Details = $"{logEntry.Details}{Environment.NewLine}{exception}";
                }
                else
                {
                    logEntry.Details = exception.ToString();
                }
            }
        }
        /// <summary>
        /// Called only for entries that passed the Enabled and LoggingLevel checks, with any
        /// exception already merged.
        /// </summary>
        protected abstract void Log(RoyalLogEntry logEntry);
    }
}
