/*
 * Implements ILogger with methods that accept every argument and do nothing, for callers that need
 * a logger but no output.
 */
using System;
using System.Runtime.CompilerServices;
using CytaTro.Utils.Interfaces;

namespace CytaTro.Utils
{
	/// <summary>
	/// Sealed, and holds no state, so one instance can serve any number of callers.
	/// </summary>
	public sealed class NoopLogger : ILogger
	{
		/// <summary>
		/// The caller's member name, file path and line number are filled in at each call site and
		/// then discarded, like every other argument.
		/// </summary>
		public void LogActivity(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}

		public void LogDebug(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}

		public void LogError(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}

		public void LogInformation(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}

		public void LogVerbose(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}

		/// <summary>
		/// As with the other levels, a passed exception is neither logged nor rethrown.
		/// </summary>
		public void LogWarning(string message = null, string details = null, string source = null, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
		}
	}
}
