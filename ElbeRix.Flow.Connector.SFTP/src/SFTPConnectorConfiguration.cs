/*
 * Top-level connector settings: server address and port, plus sections for server validation,
 * authentication, logging and communication. Each section starts as a new instance. Username and
 * Password keep no value of their own; they forward to the Authentication section, so both routes
 * read and write the same data.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Main configuration class for the SFTP connector.
/// Stores all user-configurable settings including connection details, authentication,
/// logging, and communication preferences.
/// </summary>
public class SFTPConnectorConfiguration : ConnectorConfiguration
{
	/// <summary>
	/// True when Username is null, empty or whitespace, which is read through the Authentication
	/// section.
	/// </summary>
	public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(Username);

	[UserConfigurable(Priority = 1)]
	public string? Address { get; set; }

	[UserConfigurable(Priority = 2)]
	public int Port { get; set; }

	/// <summary>
	/// Tagged as the API user name, but the value lives in Authentication.Username.
	/// </summary>
	[ApiUsername]
	public string? Username
	{
		get
		{
			// Recreates the section if it was set to null, so reading never throws.
			Authentication ??= new();
			return Authentication.Username;
		}
		set
		{
			// Same guard on write, so a value assigned here is never lost to a null section.
			Authentication ??= new();
			Authentication.Username = value;
		}
	}

	/// <summary>
	/// Forwards to Authentication.Password, so clearing this property also clears the section's
	/// password.
	/// </summary>
	[ApiPassword]
	public string? Password
	{
		get
		{
			// Same null guard as Username.
			Authentication ??= new();
			return Authentication.Password;
		}
		set
		{
			Authentication ??= new();
			Authentication.Password = value;
		}
	}

	[UserConfigurable(typeof(ServerValidationSettings), Priority = 5, DisplayName = "Server validation")]
	[ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
	public ServerValidationSettings ServerValidationSettings { get; set; } = new();

	[UserConfigurable(typeof(AuthenticationConfiguration), Priority = 8)]
	[ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
	public AuthenticationConfiguration Authentication { get; set; } = new();

	[UserConfigurable(typeof(LoggingConfiguration), Priority = 129)]
	[ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
	public LoggingConfiguration Logging { get; set; } = new();

	[UserConfigurable(typeof(CommunicationSettings), Priority = 9, DisplayName = "Communication settings")]
	[ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
	public CommunicationSettings CommunicationSettings { get; set; } = new();
}
