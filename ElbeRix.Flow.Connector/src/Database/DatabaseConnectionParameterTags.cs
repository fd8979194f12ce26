namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// Keys used to read connection parameters from connector configuration; changing a value
    /// breaks reading of existing settings.
    /// </summary>
    public class DatabaseConnectionParameterTags
    {
        /// <summary>
        ///  Constant used to parse the connection parameter's server type.
        /// </summary>
        public const string CONFIG_SERVER_TYPE_TAG = "serverType";
        /// <summary>
        ///  Constant used to parse the connection parameter's use OpenID login.
        /// </summary>
        public const string CONFIG_USE_OPENID_LOGIN_TAG = "useOpenIdLogin";
        /// <summary>
        ///  Constant used to parse the connection parameter's user name.
        /// </summary>
        public const string CONFIG_USER_NAME_TAG = "userName";
        /// <summary>
        ///  Constant used to parse the connection parameter's password.
        /// </summary>
        public const string CONFIG_PASSWORD_TAG = "password";
        /// <summary>
        ///  Constant used to parse the connection parameter's run as flow user account.
        /// </summary>
        public const string CONFIG_RUN_AS_FLOW_USER_TAG = "runAsFlowUser";
        /// <summary>
        ///  Constant used to parse the connection parameter's instance.
        /// </summary>
        public const string CONFIG_INSTANCE_TAG = "instance";
        /// <summary>
        ///  Constant used to parse the connection parameter's initialization command setting.
        /// </summary>
        public const string CONFIG_INITIALIZATION_COMMAND_TAG = "initializationCommand";
        /// <summary>
        ///  Constant used to parse the connection parameter's cleanup command.
        /// </summary>
        public const string CONFIG_CLEANUP_COMMAND_TAG = "cleanupCommand";
        /// <summary>
        ///  Constant used to parse the connection parameter's command timeout.
        /// </summary>
        public const string CONFIG_COMMAND_TIMEOUT_TAG = "commandTimeout";
        /// <summary>
        ///  Constant used to parse the connection parameter's connection timeout.
        /// </summary>
        public const string CONFIG_CONNECTION_TIMEOUT_TAG = "connectionTimeout";
        /// <summary>
        ///  Constant used to parse the connection parameter's pooling setting.
        /// </summary>
        public const string CONFIG_POOLING_TAG = "pooling";
    }
}
