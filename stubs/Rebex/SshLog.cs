// Stand-in for the paid Rebex library: the log writer base, fed from SSH.NET's logger.
using System;
using Microsoft.Extensions.Logging;

namespace Rebex
{
    public enum LogLevel
    {
        Verbose = 0,
        Debug = 10,
        Info = 20,
        Error = 30,
        Off = 1000
    }

    public abstract class LogWriterBase : IDisposable
    {
        public LogLevel Level { get; set; } = LogLevel.Info;

        protected abstract void WriteMessage(string message);

        internal void Write(LogLevel level, string area, string message)
        {
            if (level >= Level)
                WriteMessage($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {area}: {message}{Environment.NewLine}");
        }

        public virtual void Dispose()
        {
        }
    }

    sealed class LogWriterLoggerFactory : ILoggerFactory, ILogger
    {
        readonly LogWriterBase _writer;
        string _area = "SSH";

        internal LogWriterLoggerFactory(LogWriterBase writer)
        {
            _writer = writer;
        }

        public ILogger CreateLogger(string categoryName) => new LogWriterLoggerFactory(_writer) { _area = categoryName };

        public void AddProvider(ILoggerProvider provider)
        {
        }

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => logLevel != Microsoft.Extensions.Logging.LogLevel.None;

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var level = logLevel >= Microsoft.Extensions.Logging.LogLevel.Error ? LogLevel.Error
                : logLevel >= Microsoft.Extensions.Logging.LogLevel.Information ? LogLevel.Info
                : logLevel >= Microsoft.Extensions.Logging.LogLevel.Debug ? LogLevel.Debug : LogLevel.Verbose;
            _writer.Write(level, _area, formatter(state, exception) + (exception != null ? " " + exception.Message : string.Empty));
        }

        public void Dispose()
        {
        }
    }
}
