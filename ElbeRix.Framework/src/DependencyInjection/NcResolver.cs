using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Log;

namespace ElbeRix.Framework.DependencyInjection
{
    /// <summary>
    /// The loggers the framework itself writes to. The host may replace them at start.
    /// </summary>
    public static class NcResolver
    {
        private static INcLogger _logger;
        private static IDiagnosticLogger _diagnosticLogger;

        public static INcLogger Logger
        {
            get => _logger ?? (_logger = NcILogger.NcLogger);
            set => _logger = value;
        }

        public static IDiagnosticLogger DiagnosticLogger
        {
            get => _diagnosticLogger ?? (_diagnosticLogger = new LoggerDiagnosticLogger());
            set => _diagnosticLogger = value;
        }

        /// <summary>
        /// Writes finished measurements to the platform logger at debug level.
        /// </summary>
        private class LoggerDiagnosticLogger : IDiagnosticLogger
        {
            public void Log(TimeMeasurement measurement) => Logger.LogDebug(measurement.Report());
        }
    }
}
