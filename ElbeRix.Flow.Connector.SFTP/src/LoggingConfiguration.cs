using System;
using System.ComponentModel;
using System.Diagnostics;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Configuration for SFTP connector logging, controlling log file location,
/// size limits, logging enablement, and log level filtering.
/// </summary>
public class LoggingConfiguration() : ConnectorConfigurationSubSection
{
	[DisplayName("Enable logging")]
	public bool EnableLog { get; set; }

	[DisplayName("Path to logfile")]
	public string? LoggingPath { get; set; }

	[DisplayName("Max size of logfile")]
	public int MaxLogfileSize { get; set; }

	[DisplayName("Log level")]
	[UserConfigurable(Priority = 4)]
	public SelectableLogLevels UserDefinedLogLevel { get; set; }

	/// <summary>
	/// Each choice is matched to the SourceLevels member of the same name, ignoring case. For
	/// example, Warning becomes SourceLevels.Warning, and a name that does not match falls back to
	/// Error.
	/// </summary>
	public SourceLevels LogLevel => Enum.TryParse(Enum.GetName(typeof(SelectableLogLevels), UserDefinedLogLevel), true, out SourceLevels level) ? level : SourceLevels.Error;

	/// <summary>
	/// The member names must stay equal to SourceLevels names, or LogLevel silently becomes Error.
	/// </summary>
	public enum SelectableLogLevels
	{
		Critical,
		Error,
		Warning,
		Information,
		Verbose,
	}
}
