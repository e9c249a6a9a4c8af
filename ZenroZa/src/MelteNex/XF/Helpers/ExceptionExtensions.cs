using System;
using System.Runtime.CompilerServices;

namespace TaltaBex
{
    public static class ExceptionExtensions
    {
        public static void CatchError(this Exception exception, string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            AppLog.Log(message, null, null, RoyalLogEntry.Severities.Error, null, exception, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
