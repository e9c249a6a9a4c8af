/*
 * Collects Rebex log output in memory: the constructor sets the base class Level, WriteMessage
 * appends each message to one shared StringBuilder, and LogData returns a snapshot of everything
 * gathered so far. Both sides lock the same builder, so a reader never sees a half-written append.
 */
using System.Text;
using Rebex;

namespace CytaTro.SSHTunneling
{
    /// <summary>
    /// Debug functionality that collects the Rebex SSH Tunnel log
    /// </summary>
    public class SSHTunnelMemoryLogWriter : LogWriterBase
    {
        readonly StringBuilder sb = new StringBuilder();

        public string LogData
        {
            get
            {
                string result = string.Empty;

                try
                {
                    lock (sb)
                    {
                        result = sb?.ToString() ?? string.Empty;
                    }
                }
                catch
                {
                }

                return result;
            }
        }

        public SSHTunnelMemoryLogWriter(LogLevel level)
        {
            Level = level;
        }

        /// <summary>
        /// Null messages are dropped; others are appended exactly as given, with no separator added
        /// here.
        /// </summary>
        protected override void WriteMessage(string message)
        {
            if (message is null)
            {
                return;
            }

            lock (sb)
            {
                if (sb is null)
                {
                    return;
                }

                sb.Append(message);
            }
        }
    }
}
