/*
 * Declares six logging calls, for activity, information, warning, error, debug and verbose levels,
 * that share one signature: optional message, details, source and exception, then caller member,
 * file path and line parameters filled in at the call site.
 */
using System;
using System.Runtime.CompilerServices;

namespace CytaTro.Utils.Interfaces
{
    public interface ILogger
    {
        void LogActivity(string message = null, string details = null, string source = null, 
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        void LogInformation(string message = null, string details = null, string source = null,
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        void LogWarning(string message = null, string details = null, string source = null,
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        void LogError(string message = null, string details = null, string source = null,
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        void LogDebug(string message = null, string details = null, string source = null,
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        void LogVerbose(string message = null, string details = null, string source = null,
            Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
    }
}
