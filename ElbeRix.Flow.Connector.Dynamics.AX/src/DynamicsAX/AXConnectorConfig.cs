namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    /// <summary>
    /// Holds the settings for a connection to the Dynamics AX system.
    /// </summary>
    public class AXConnectorConfig
    {
        /// <summary>
        /// These keys must match the keys in the connector's ConfigurationKeys and in the
        /// configuration dictionary, e.g. "serverName".
        /// </summary>
        public const string CONFIG_SERVER_NAME_TAG = "serverName";
        public const string CONFIG_USER_TAG = "user";
        public const string CONFIG_PASSWORD_TAG = "password";
        public const string CONFIG_AX_USER_DOMAIN_TAG = "domain";
        public const string CONFIG_WIN_USER_DOMAIN_TAG = "windowsdomain";
        public const string CONFIG_OBJECT_SERVER_PORT_TAG = "port";

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// Gets or sets the server port.
        /// </summary>
        public string ServerPort { get; set; }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string DynamicsAXPwd { get; set; }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        public string DynamicsAXUser { get; set; }
        /// <summary>
        /// Gets or sets the user domain.
        /// </summary>
        public string DynamicsAXUserDomain { get; set; }
        /// <summary>
        /// Gets or sets the name of the user domain.
        /// </summary>
        public string WindowsUserDomain { get; set; }
    }
}
