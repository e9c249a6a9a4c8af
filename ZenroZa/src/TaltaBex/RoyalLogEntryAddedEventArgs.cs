/*
 * Carries the one entry just added to a log as event data; the constructor stores the given entry
 * as is, null included.
 */
using System;

namespace TaltaBex
{
	public class RoyalLogEntryAddedEventArgs : EventArgs
	{
        private RoyalLogEntry _addedLogEntry;

		public RoyalLogEntry AddedLogEntry
		{
			get
			{
				return _addedLogEntry;
			}
			set
			{
				_addedLogEntry = value;
			}
		}

		public RoyalLogEntryAddedEventArgs(RoyalLogEntry addedLogEntry)
		{
			this.AddedLogEntry = addedLogEntry;
		}
	}
}
