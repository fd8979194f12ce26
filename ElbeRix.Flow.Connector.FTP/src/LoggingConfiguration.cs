/*
 * Logging subsection where the user picks from a small level enum. LogLevel turns that choice into
 * a System.Diagnostics.SourceLevels value by name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FTP
{
    public class LoggingConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Enable logging")]
        public bool EnableLog { get; set; }

        [DisplayName("Path to logfile")]
        public string LoggingPath { get; set; }

        [DisplayName("Max size of logfile (kB)")]
        public int MaxLogfileSize { get; set; }

        [DisplayName("Log level")]
        public SelectableLogLevels UserDefinedLogLevel { get; set; }

        /// <summary>
        /// Each member name must also exist in SourceLevels, because the conversion below matches
        /// by name and not by number.
        /// </summary>
        public enum SelectableLogLevels
        {
            Critical,
            Error,
            Warning,
            Information,
            Verbose
        }

        /// <summary>
        /// For example, Warning gives the name "Warning", which parses case-insensitively to
        /// SourceLevels.Warning. An out-of-range value has no name, so TryParse fails and Error is
        /// used.
        /// </summary>
        public SourceLevels LogLevel => Enum.TryParse(Enum.GetName(typeof(SelectableLogLevels), UserDefinedLogLevel), true, out SourceLevels returnValue) ? returnValue : SourceLevels.Error;
    }
}
