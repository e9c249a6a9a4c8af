/*
 * Forwards every log entry to a compound log store and takes its logging level from that store.
 * While the store is in debug mode, the level is All regardless of the store's own setting.
 */
using TaltaBex;

namespace MelteNex.XF.Helpers
{
	public class RoyalLogger : LoggerBase
	{
		private readonly RoyalLogStoreCompound logStore;

		#region Overides
		public override RoyalLogEntry.Severities LoggingLevel
		{
			get { return LogStore.DebugMode ? RoyalLogEntry.Severities.All : LogStore.LoggingLevel; }
		}
		#endregion
		#region Properties
		public RoyalLogStoreCompound LogStore
		{
			get { return this.logStore; }
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Creates a new RoyalLogger instance.
		/// </summary>
		public RoyalLogger(RoyalLogStoreCompound logStore)
		{
			this.logStore = logStore;
		}
		#endregion
		#region Methods
		protected override void Log(RoyalLogEntry logEntry)
		{
			LogStore.Add(logEntry);
		}
		#endregion
	}
}
