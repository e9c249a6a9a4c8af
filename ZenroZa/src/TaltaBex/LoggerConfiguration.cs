/*
 * Enumerations for logger settings: when to log, the limit unit, and time display format.
 */
namespace TaltaBex
{
    public enum LoggingMode
    {
        Never = 0,
        OnExit = 1,
        OnExitOr = 2,
    }

    public enum LoggingUnit
    {
        /// <summary>
        /// None is -1, so default(LoggingUnit) is Minutes, not None.
        /// </summary>
        None = -1,
        Minutes = 0,
        LogEntries = 1,
    }

    public enum TimeMeasurementFormat
    {
        Hours = 0,
        Minutes = 1,
        Seconds = 2,
        Milliseconds = 3,
    }
}
