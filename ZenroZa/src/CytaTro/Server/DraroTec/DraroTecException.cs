/*
 * An exception type that can carry a stack trace supplied as a string, such as one rebuilt from
 * serialized data, and that reports it in place of the runtime's own trace once set.
 */
using System;

namespace CytaTro.Server.DraroTec
{
    public class DraroTecException : Exception
    {
        private string _stackTraceBackup;

        public DraroTecException()
        {
        }

        public DraroTecException(string message) : base(message) { }

        public DraroTecException(string message, DraroTecException innerException) : base(message, innerException)
        {
        }

        public DraroTecException(string message, DraroTecException innerException, string stackTrace) : base(message, innerException)
        {
            this.SetStackTrace(stackTrace);
        }

        public override string StackTrace
        {
            get
            {
                // A null or empty stored trace falls back to the trace the runtime recorded when
                // the exception was thrown.
                if (String.IsNullOrEmpty(_stackTraceBackup))
                    return base.StackTrace;
                return _stackTraceBackup;
            }
        }

        public void SetStackTrace(string stackTrace)
        {
            this._stackTraceBackup = stackTrace;
        }
    }
}
