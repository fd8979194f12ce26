/*
 * Holds the four user-editable Active Directory settings, each defaulting to an empty string, with
 * the password marked as a password-type value.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.AD
{
    public class ADConnectorConfiguration : ConnectorConfiguration
    {

        public override bool RequiresAuthentication
        {
            // True when no LDAP user is set (null, empty or whitespace), and false once one is.
            get { return string.IsNullOrWhiteSpace(LDAPUser); }
        }

        [UserConfigurable(null, 2, "Domain Name", false)]
        public string DomainName { get; set; } = string.Empty;

        [UserConfigurable(null, 3, "LDAP User", false)]
        public string LDAPUser { get; set; } = string.Empty;

        [UserConfigurable(null, 4, "LDAP Password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        public string LDAPPassword { get; set; } = string.Empty;

        [UserConfigurable(null, 1, "LDAP Path", false)]
        public string LDAPPath { get; set; } = string.Empty;
    }
}
