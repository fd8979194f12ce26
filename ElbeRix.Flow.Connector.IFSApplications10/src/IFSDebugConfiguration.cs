/*
 * Holds four on/off switches and a trace log file path that configure tracing and debugging for
 * the IFS access provider connection, as a configuration subsection; DisplayName sets the label a
 * property grid shows for each property.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.ConfigurationSubSection
{
    /// <summary>
    /// Trace and debug settings the IFS access provider connection is given.
    /// </summary>
    public class IFSDebugConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Write trace log file")]
        public bool WriteTraceLogFile { get; set; }

        [DisplayName("Trace log file path")]
        public string TraceLogFilePath { get; set; }

        [DisplayName("Write SQL trace file")]
        public bool WriteSqlTraceFile { get; set; }

        [DisplayName("Server trace enabled")]
        public bool ServerTraceEnabled { get; set; }

        [DisplayName("Debug mode")]
        public bool DebugMode { get; set; }
    }
}
