/*
 * Connects the connector framework to Active Directory through ActiveDirectoryMethods, building
 * its credentials from ADConnectorConfiguration. TestCredentials checks a caller-given user and
 * password against the configured domain and LDAP path. ConfigureApiSource hands the configured
 * service account to the API source. The JSON export drops the stored password.
 */
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace ElbeRix.Flow.Connector.AD
{
    public class ADConnector : AssemblyApiConnector<ADConnectorConfiguration>
    {
        public override bool TestCredentials(string user, string password)
        {

            ActiveDirectoryMethods.ActiveDirectoryCredentials credentials = new ActiveDirectoryMethods.ActiveDirectoryCredentials()
            {
                DomainName = ConnectorConfiguration.DomainName,
                LDAPUser = user,
                LDAPPassword = password,
                LDAPPath = ConnectorConfiguration.LDAPPath,
            };

            ActiveDirectoryMethods ADMethods = new ActiveDirectoryMethods(credentials);
            // The result comes straight from ActiveDirectoryMethods.TestCredentials, and nothing
            // is kept on the connector.
            return ADMethods.TestCredentials();

        }


        public override void ConfigureApiSource()
        {
            this.ApiSource.CtorArguments = new object[] { new ActiveDirectoryMethods.ActiveDirectoryCredentials() { DomainName = this.ConnectorConfiguration.DomainName, LDAPPassword = this.ConnectorConfiguration.LDAPPassword, LDAPPath = this.ConnectorConfiguration.LDAPPath, LDAPUser = this.ConnectorConfiguration.LDAPUser } };
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // The key matches the property name. An absent key is ignored, and the same dictionary
            // comes back changed.
            configuration.Remove(("LDAPPassword"));
            return configuration; 
        }


    }
}
