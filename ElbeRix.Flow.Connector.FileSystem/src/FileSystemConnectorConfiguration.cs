/*
 * Defines the user-editable settings of the connector and turns the free-text logon type setting
 * into the impersonation library's enum. The text is first parsed into the local LogonType enum,
 * and EnumExtensions then converts it.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Enum for LogonType, 1:1 copy from SimpleImpersonation Nuget, as .NET FW does not support own nuget package deployment 
    /// </summary>
    public enum LogonType
    {
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        NetworkCleartext = 8,
        NewCredentials = 9
    }
    
    /// <summary>
    /// Configuration parameters for the FileSystem connector
    /// </summary>
    public class FileSystemConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable(parameterOrder: 1)]
        public string Domain { get; set; } = string.Empty;

        [UserConfigurable(null, 2, null, true)]
        public string User { get; set; } = string.Empty;

        [UserConfigurable(null, 3, null, true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// The stored value is a member name; two entries show a different label, but parsing uses
        /// only the name.
        /// </summary>
        [UserConfigurable(parameterOrder: 4)]
        [AllowedValue("Interactive")]
        [AllowedValue("Network")]
        [AllowedValue("Batch")]
        [AllowedValue("Service")]
        [AllowedValue("NetworkCleartext", "Network cleartext")]
        [AllowedValue("NewCredentials", "New credentials")]
        public string LogonType { get; set; }

        public SimpleImpersonation.LogonType SimpleImpersonationLogonType
        {
            get
            {
                // Parsing ignores case, and a null, empty or unrecognised value falls back to
                // Interactive instead of throwing. Enum.TryParse also accepts numeric strings, so
                // for example "3" yields Network.
                if (!System.Enum.TryParse(LogonType, true, out LogonType imLogonType))
                {
                    imLogonType = Connector.FileSystem.LogonType.Interactive;
                }

                return imLogonType.ToSimpleImpersonationLogonType();
            }
        }

        public override bool RequiresAuthentication
        {
            // True only when User is null or empty, that is when no account is stored in the
            // configuration.
            get { return string.IsNullOrEmpty(User); }
        }
    }
}
