using System;
using System.Collections.Generic;

namespace TaltaBex
{
	public abstract class RoyalLogStoreBase
	{
		private readonly List<RoyalLogEntry> entries = new List<RoyalLogEntry>();

		public event EventHandler<RoyalLogEntryAddedEventArgs> LogEntryAdded;

		public bool Enabled { get; set; } = true;

		public RoyalLogEntry.Severities LoggingLevel { get; set; } = RoyalLogEntry.Severities.Verbose;

		public virtual List<RoyalLogEntry> Entries => entries;

		public virtual List<RoyalLogEntry> SavedEntries => Entries;

		/// <summary>
		/// Returns false when the store is disabled or the entry is above the logging level.
		/// </summary>
		public virtual bool Add(RoyalLogEntry logEntry)
		{
			return logEntry != null && Enabled && logEntry.Severity <= LoggingLevel;
		}

		public virtual void Clear()
		{
		}

		public virtual void Save(bool saveInAnyCase)
		{
		}

		public void Save()
		{
			Save(false);
		}

		protected void RaiseLogEntryAdded(RoyalLogEntry logEntry)
		{
			LogEntryAdded?.Invoke(this, new RoyalLogEntryAddedEventArgs(logEntry));
		}
	}
}
