/*
 * Logging settings read by ModbusTCPOperations.WriteToLog: whether to log, where to write, the
 * size cap in kB, and a user-chosen level mapped onto SourceLevels.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.ModbusTCP;

public class OtherConfiguration : ConnectorConfigurationSubSection
{
    [DisplayName("Enable logging")]
    public bool EnableLog { get; set; }

    [DisplayName("Path to logfile")]
    public string LoggingPath { get; set; }

    [DisplayName("Max size of logfile (kB)")]
    public int MaxLogfileSize { get; set; }

    [DisplayName("Log level")]
    public SelectableLogLevels UserDefinedLogLevel { get; set; }

    public SourceLevels LogLevel
    {
        get
        {
            // The mapping goes by name because the numeric values differ: Warning is 2 here but 7
            // in SourceLevels. An undefined value gives a null name, fails parsing and falls back
            // to Error.
            if (!Enum.TryParse<SourceLevels>(Enum.GetName(typeof(SelectableLogLevels), UserDefinedLogLevel), ignoreCase: true, out var result))
            {
                return SourceLevels.Error;
            }
            return result;
        }
    }

    public enum SelectableLogLevels
    {
        Critical,
        Error,
        Warning,
        Information,
        Verbose
    }
}
