using System.ComponentModel;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Configuration settings for server validation and the expected
/// public SSH key of the server.
/// </summary>
public class ServerValidationSettings : ConnectorConfigurationSubSection
{
	/// <summary>
	/// How the server's key is checked is chosen here, and the expected key is given in
	/// ServerPublicSSHKey.
	/// </summary>
	[DisplayName("Server validation")]
	public ServerValidation ServerValidation { get; set; }

	/// <summary>
	/// The key is entered through PublicKeyEditor, which is bound to this property under the key
	/// "Key".
	/// </summary>
	[DisplayName("Server public key")]
	[CustomEditor(typeof(PublicKeyEditor), Key = "Key")]
	public string? ServerPublicSSHKey { get; set; }
}
