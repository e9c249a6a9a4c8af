/*
 * Exception for a failed deserialization that keeps the JSON text, plus the wrapped exception's
 * message and inner exception.
 */
using System;

namespace MelteNex.XF.Services
{
    public class DeserializeQuasaVanException : Exception
    {
        public string Json { get; set; }

        public DeserializeQuasaVanException( string json, Exception ex):base(ex.Message, ex)
        {
            Json = json;
        }
    }
}
