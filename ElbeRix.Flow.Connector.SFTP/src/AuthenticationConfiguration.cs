/*
 * Holds the connector's login settings in one configuration subsection: user name and password, a
 * client private key file with its own password, and keyboard-interactive values.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Authentication configuration supporting multiple authentication methods
/// including password, private key, and keyboard-interactive authentication.
/// </summary>
public class AuthenticationConfiguration() : ConnectorConfigurationSubSection
{
	public string? Username { get; set; }

	/// <summary>
	/// Marks the value as a password, so property editors that honour this attribute mask it.
	/// </summary>
	[PasswordPropertyText(true)]
	public string? Password { get; set; }

	[DisplayName("Client private key path")]
	public string? PrivateKeyPath { get; set; }

	[PasswordPropertyText(true)]
	[DisplayName("Password to private key file")]
	public string? PasswordToPrivateKeyFile { get; set; }

	/// <summary>
	/// Starts as an empty dictionary, not null, and is edited through
	/// KeyboardInteractiveAuthenticationEditor under the key "Values".
	/// </summary>
	[DisplayName("Keyboard-interactive")]
	[CustomEditor(typeof(KeyboardInteractiveAuthenticationEditor), Key = "Values")]
	public Dictionary<string, string> InteractiveLogon { get; set; } = [];
}
