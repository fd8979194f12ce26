/*
 * Adapts log4net to both the platform's INcLogger and the ILogger of Microsoft.Extensions.Logging,
 * configuring log4net once per process from the host's config file. NcILogger holds one shared,
 * lazily built instance behind both interfaces, and Logger forwards plain trace lines to it at
 * info level.
 */
using System;
using ElbeRix.Framework.Diagnostic.Log;
using log4net;
using log4net.Config;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Framework.DotNet.Log
{
    /// <summary>
    /// Writes through log4net, configured from the application's configuration file (log4net section).
    /// Serves both the platform logger and the Microsoft.Extensions.Logging logger.
    /// </summary>
    public class Log4NetLogger : INcLogger, Microsoft.Extensions.Logging.ILogger
    {
        /// <summary>
        /// Guards the one-time configuration across threads; it is static, so every instance shares
        /// it.
        /// </summary>
        private static readonly object ConfigureLock = new object();
        private static bool _configured;
        private readonly ILog _log;

        public Log4NetLogger() : this("ElbeRix")
        {
        }

        public Log4NetLogger(string name)
        {
            EnsureConfigured();
            // The logger lives in this assembly's repository, the same one EnsureConfigured set
            // up.
            _log = LogManager.GetLogger(typeof(Log4NetLogger).Assembly, name);
        }

        private static void EnsureConfigured()
        {
            lock (ConfigureLock)
            {
                if (_configured)
                    return;
                // Set before configuring, so configuration is attempted at most once per process.
                _configured = true;
                // Configured from the host's config file when it has a log4net section; otherwise log4net stays
                // unconfigured and drops the messages.
                var repository = LogManager.GetRepository(typeof(Log4NetLogger).Assembly);
                // A repository that the host has already configured is left as it is.
                if (!repository.Configured && System.Configuration.ConfigurationManager.GetSection("log4net") != null)
                    XmlConfigurator.Configure(repository);
            }
        }

        public void LogDebug(string message) => _log.Debug(message);
        public void LogInfo(string message) => _log.Info(message);
        public void LogError(string message) => _log.Error(message);
        public void LogError(string message, Exception exception) => _log.Error(message, exception);

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Checked first, so the formatter is not called for a disabled level.
            if (!IsEnabled(logLevel))
                return;
            // Without a formatter the state's own text is used; a null state gives a null message.
            var message = formatter != null ? formatter(state, exception) : state?.ToString();
            // Trace has no log4net level of its own and goes to debug; Critical goes to fatal.
            switch (logLevel)
            {
                case LogLevel.Trace:
                case LogLevel.Debug:
                    _log.Debug(message, exception);
                    break;
                case LogLevel.Information:
                    _log.Info(message, exception);
                    break;
                case LogLevel.Warning:
                    _log.Warn(message, exception);
                    break;
                case LogLevel.Error:
                    _log.Error(message, exception);
                    break;
                case LogLevel.Critical:
                    _log.Fatal(message, exception);
                    break;
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace:
                case LogLevel.Debug:
                    return _log.IsDebugEnabled;
                case LogLevel.Information:
                    return _log.IsInfoEnabled;
                case LogLevel.Warning:
                    return _log.IsWarnEnabled;
                case LogLevel.Error:
                    return _log.IsErrorEnabled;
                case LogLevel.Critical:
                    return _log.IsFatalEnabled;
                // None, and any unknown level, count as disabled, so Log writes nothing for them.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pushes onto the current thread's log4net NDC stack; disposing the returned handle pops
        /// it again.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state) => ThreadContext.Stacks["NDC"].Push(state?.ToString());
    }

    /// <summary>
    /// The shared logger for code that is not handed one.
    /// </summary>
    public static class NcILogger
    {
        /// <summary>
        /// In Lazy's default mode the logger is built only once, even under concurrent first use.
        /// </summary>
        private static readonly Lazy<Log4NetLogger> Shared = new Lazy<Log4NetLogger>(() => new Log4NetLogger());

        public static Microsoft.Extensions.Logging.ILogger Logger => Shared.Value;

        public static INcLogger NcLogger => Shared.Value;
    }

    /// <summary>
    /// Writes simple trace lines through the shared logger.
    /// </summary>
    public static class Logger
    {
        public static void Log(string message) => NcILogger.NcLogger.LogInfo(message);

        /// <summary>
        /// Formats with string.Format, which throws a FormatException when the format refers to a
        /// missing argument.
        /// </summary>
        public static void Log(string format, params object[] args) => NcILogger.NcLogger.LogInfo(string.Format(format, args));
    }
}
