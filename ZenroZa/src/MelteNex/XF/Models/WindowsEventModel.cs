using System;

namespace MelteNex.XF.Models
{
    /// <summary>
    /// Class WindowsEventModel.
    /// </summary>
    public class WindowsEventModel
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public virtual uint Index { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public virtual string Source { get; set; }

        /// <summary>
        /// Gets or sets the Event identifier.
        /// </summary>
        /// <value>The Event identifier.</value>
        public virtual uint EventID { get; set; }

        /// <summary>
        /// Gets or sets the task category.
        /// </summary>
        /// <value>The task category.</value>
        public virtual string TaskCategory { get; set; }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public virtual WindowsEventLevel Level { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>The user.</value>
        public virtual string User { get; set; }
        
        /// <summary>
        /// Gets or sets the log date.
        /// </summary>
        /// <value>The log date.</value>
        public virtual DateTime Logged { get; set; }

        /// <summary>
        /// Gets or sets the computer.
        /// </summary>
        /// <value>The computer.</value>
        public virtual string Computer { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public virtual string Message { get; set; }
        /// <summary>
        /// Gets or sets the log.
        /// </summary>
        /// <value>The log.</value>
        public virtual string Log { get; set; }
        /// <summary>
        /// Gets or sets the insertion strings.
        /// </summary>
        /// <value>The insertion strings.</value>
        public virtual string[] InsertionStrings { get; set; }

        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public virtual string ComputerName { get; set; }
    }
}
