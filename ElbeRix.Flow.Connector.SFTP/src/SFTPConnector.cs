using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>
/// Connector plugin for SFTP servers.
/// </summary>
public class SFTPConnector : AssemblyApiConnector<SFTPConnectorConfiguration>
{
	public override void ConfigureApiSource()
	{
		// The API source gets this configuration object as its constructor argument, so it sees
		// the same connection settings that are edited here.
		ApiSource.CtorArguments = [ConnectorConfiguration];
	}

	public override bool TestCredentials(string user, string password)
	{
		SFTPOperations operations = new(ConnectorConfiguration, null);
		return operations.TestCredentials(user, password);
	}

	public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
	{
		// Overridden to ensure that password is never stored in cleartext format
		SFTPConnectorConfiguration restored = Connector.ConnectorConfiguration.FromDictionary<SFTPConnectorConfiguration>(configuration);
		// Only the copy rebuilt from the given dictionary is changed, so the exported settings
		// carry an empty password.
		restored.Password = string.Empty;
		return restored.ToDictionary();
	}
}
