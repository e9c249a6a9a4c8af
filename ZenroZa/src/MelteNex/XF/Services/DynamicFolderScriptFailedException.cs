/*
 * Exception that carries a caller-supplied message, a separate details string and the exception
 * that caused it.
 */
using System;

namespace MelteNex.XF.Services
{
    public class DynamicFolderScriptFailedException : Exception
    {
        public string Details { get; set; }

        public DynamicFolderScriptFailedException(string message, string details, Exception innerEx) : base(message, innerEx)
        {
            Details = details;
        }
    }
}
