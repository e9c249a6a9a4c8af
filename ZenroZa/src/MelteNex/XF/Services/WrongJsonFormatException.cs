/*
 * Exception that keeps JSON text judged malformed; it sets no message or inner exception.
 */
using System;

namespace MelteNex.XF.Services
{
    public class WrongJsonFormatException: Exception
    {
        public string Json { get; set; }
        public WrongJsonFormatException(string json)
        {
            Json = json;
        }
    }
}
