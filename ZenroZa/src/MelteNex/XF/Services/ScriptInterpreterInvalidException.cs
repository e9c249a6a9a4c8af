/*
 * Exception that records an interpreter string and a dynamic folder, and formats them for display.
 */
using System;
using TaltaBex;

namespace MelteNex.XF.Services
{
    public class ScriptInterpreterInvalidException : Exception
    {
        public string ScriptInterpreter { get; set; }
        public RoyalDynamicFolder DynamicFolder { get; set; }

        public string GetCustomizedMessage()
        {
            // With a null DynamicFolder the name part is blank, e.g. " (x)".
            return $"{DynamicFolder?.Name} ({ScriptInterpreter})";
        }
    }
}
