/*
 * A plain data class that mirrors an exception's type name, message, stack trace, HResult and
 * inner chain so it can be passed through serialization, and converts back to a DraroTecException
 * carrying the saved message and trace.
 */
using System;

namespace CytaTro.Server.DraroTec
{
    public class SerializableException
    {
        public string OriginalExceptionTypeName { get; set; }
        public string Message { get; set; }
        public SerializableException InnerException { get; set; }
        public string StackTrace { get; set; }
        public int HResult { get; set; }

        public SerializableException() : this(string.Empty, null) { }

        public SerializableException(string message) : this(message, null) { }

        public SerializableException(string message, SerializableException innerException)
        {
            // Instances built through the constructors name this class as the original type;
            // FromException overwrites it with the real type.
            OriginalExceptionTypeName = typeof(SerializableException).FullName;
            Message = message;
            InnerException = innerException;
        }

        public override string ToString()
        {
            return string.Format("OriginalExceptionTypeName: {0}\nMessage: {1}\nInnerException: {2}\nStackTrace: {3}",
                OriginalExceptionTypeName, Message, InnerException, StackTrace);
        }

        public static SerializableException FromException(Exception originalException)
        {
            if (originalException == null) return null;
            return new SerializableException
            {
                OriginalExceptionTypeName = originalException.GetType().FullName,
                Message = originalException.Message,
                InnerException = FromException(originalException.InnerException),
                StackTrace = originalException.StackTrace,
                HResult = originalException.HResult
            };
        }

        public DraroTecException ToException()
        {
            DraroTecException innerException = null;
            if (InnerException != null)
            {
                // The rebuilt inner exception gets no inner of its own, so only one level of the
                // chain reaches the result, and type names and HResult are not carried over.
                innerException = new DraroTecException(InnerException.Message, null, InnerException.StackTrace);
            }

            DraroTecException se = new DraroTecException(Message, innerException, StackTrace);

            return se;
        }
    }
}
