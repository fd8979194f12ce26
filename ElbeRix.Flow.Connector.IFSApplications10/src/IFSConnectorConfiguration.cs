/*
 * Typed connector settings bound from user-configurable keys: the server, runtime credentials,
 * design-time credentials and a debug subsection. It also builds the ADO connection string used
 * for metadata queries, preferring the design-time credentials whenever a design user is set.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.ConfigurationSubSection;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    /// <summary>
    /// Connector specific configuration
    /// </summary>
    public class IFSConnectorConfiguration : ConnectorConfiguration
    {
        /// <summary>
        /// Starts as a non-null default section, so it is usable even when nothing is configured.
        /// </summary>
        [UserConfigurable("ifsApiDebugSettings", 129, "Debug settings", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Section)]
        public IFSDebugConfiguration DebugSettings { get; set; } = new IFSDebugConfiguration();

        /// <summary>
        /// Connection string when DB-entries should be queried for api metadata
        /// </summary>
        public string MetadataADOConnectionString
        {
            get
            {
                // Any non-blank design user switches to the design password too; for example,
                // Server "db1" and DesignUserId "dev" give "server=db1;User Id=dev;Password="
                // followed by DesignPassword and ";".
                if (!string.IsNullOrWhiteSpace(DesignUserId))
                    return $"server={Server};User Id={DesignUserId};Password={DesignPassword};";

                return $"server={Server};User Id={UserId};Password={Password};";
            }
        }

        /// <summary>
        /// True exactly when the runtime user id is null, empty or whitespace.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(UserId);

        [UserConfigurable("serverName", 2, null, false)]
        public string Server { get; set; }

        [ApiUsername]
        [UserConfigurable("user", 3, "Global runtime User Id", false)]
        public string UserId { get; set; }

        /// <summary>
        /// The "password" and "designpassword" keys are the ones the connector removes on JSON
        /// export.
        /// </summary>
        [ApiPassword]
        [UserConfigurable("password", 4, "Global runtime password", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Credentials)]
        public string Password { get; set; }

        [UserConfigurable("designuser", 5, "Design time User Id", false)]
        public string DesignUserId { get; set; }

        [UserConfigurable("designpassword", 6, "Design time password", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Credentials)]
        public string DesignPassword { get; set; }
    }
}
