/*
 * Declares the SAP connection settings a user can fill in, with runtime and design-time
 * credentials kept apart. It also decides from the runtime pair whether the connector needs a
 * login.
 */
namespace ElbeRix.Flow.Connector.SAP.DCOM
{
    public class SAPConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable("APPServer", 1, "Application Server Address", false)]
        public string ApplicationServer { get; set; }

        /// <summary>
        /// Kept as text limited to Yes or No rather than a bool, and defaults to Yes.
        /// </summary>
        [UserConfigurable(null, 2, "Basis level 753 and above", false)]
        [AllowedValue("Yes")]
        [AllowedValue("No")]
        public string IsBasisLevel753Plus { get; set; } = "Yes";

        [UserConfigurable(null, 3, "System Number", false)]
        public int SystemNumber { get; set; }

        [UserConfigurable(null, 4, null, false)]
        public string Client { get; set; }

        [UserConfigurable(null, 5, null, false)]
        public string Language { get; set; }

        /// <summary>
        /// Only this runtime user and the password below feed RequiresAuthentication.
        /// </summary>
        [UserConfigurable("User", 15, "Global runtime user", true)]
        public string UserName { get; set; }

        [UserConfigurable(null, 16, "Global runtime password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string Password { get; set; }

        [UserConfigurable("DesignUser", 17, "Design time username", true)]
        public string DesignUserName { get; set; }

        [UserConfigurable("DesginPassword", 18, "Design time password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string DesignPassword { get; set; }

        [UserConfigurable(null, 19, "Logging path", true)]
        public string LoggingPath { get; set; }

        /// <summary>
        /// True when either runtime credential is missing, for example UserName set but Password
        /// empty; design-time credentials play no part.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get
            {
                return string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password);
            }
        }
    }

}
