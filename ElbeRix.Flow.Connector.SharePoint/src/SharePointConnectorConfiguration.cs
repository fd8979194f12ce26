/*
 * Holds the settings users fill in, shown in order 1 to 4. Each setting starts as an empty string,
 * and Password is typed as a secret.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint
{
	public class SharePointConnectorConfiguration : ConnectorConfiguration
	{
		[UserConfigurable(UserInterface = "Url", Order = 1)]
		public string URL { get; set; } = string.Empty;

		[UserConfigurable(Order = 2)]
		public string Domain { get; set; } = string.Empty;

		[UserConfigurable(Order = 3, UserInterface = "Global runtime user")]
		public string User { get; set; } = string.Empty;

		[UserConfigurable(Order = 4, UserInterface = "Global runtime password")]
		[ConfigurationDataType(ConnectorConfigurationKey.DataType.Secret)]
		public string Password { get; set; } = string.Empty;

		public override bool RequiresAuthentication
		{
			get
			{
				// True exactly when no global runtime user is set, whether User is null or empty.
				return string.IsNullOrEmpty( User );
			}
		}
	}
}
