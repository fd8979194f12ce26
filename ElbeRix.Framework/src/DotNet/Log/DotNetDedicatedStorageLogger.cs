using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Framework.Diagnostic
{
    /// <summary>A diagnostic logger the host registers in its container.</summary>
    public interface INcDiagnosticLogger : IDiagnosticLogger
    {
    }

    /// <summary>A log of its own, apart from the platform log (e.g. for time measurements).</summary>
    public interface INcDedicatedStorageLogger
    {
        void Log(string line);
    }

    /// <summary>Writes each finished time measurement as one report to the dedicated storage log.</summary>
    public class NcDiagnosticLogger : INcDiagnosticLogger
    {
        private readonly INcDedicatedStorageLogger _storage;

        public NcDiagnosticLogger(INcDedicatedStorageLogger storage)
        {
            _storage = storage;
        }

        public void Log(TimeMeasurement measurement) => _storage.Log(measurement.Report());
    }
}

namespace ElbeRix.Framework.DotNet.Log
{
    /// <summary>
    /// The dedicated log on disk: folder from the "diagnosticLogPath" setting (default App_Data/Diagnostics),
    /// rolled at "diagnosticLogMaxSize" bytes (default 10 MB) over "diagnosticLogMaxCount" files (default 5).
    /// </summary>
    public class DotNetDedicatedStorageLogger : INcDedicatedStorageLogger
    {
        private readonly ILogWriter _writer;

        public DotNetDedicatedStorageLogger(IConfigurationManager configurationManager)
        {
            var folder = configurationManager.GetStringSetting("diagnosticLogPath");
            var size = long.TryParse(configurationManager.GetStringSetting("diagnosticLogMaxSize"), out var s) ? s : 10 * 1024 * 1024;
            var count = int.TryParse(configurationManager.GetStringSetting("diagnosticLogMaxCount"), out var c) ? c : 5;
            _writer = SimpleDiskEventLogger.GetLogger(string.IsNullOrEmpty(folder) ? "App_Data/Diagnostics" : folder, size, count);
        }

        public void Log(string line) => _writer.LogEvent(line);
    }
}
