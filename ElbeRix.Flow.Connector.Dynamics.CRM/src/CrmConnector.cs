/*
 * Holds the connection settings of one CRM connector instance and turns task XML into runnable
 * tasks. Initialize copies five configuration values, builds the shared CrmConnectionParameters
 * from them and records the instance name and id. It must run before the members that read those
 * values. When no user name is configured, GetConnectionParameters builds parameters for each call
 * from the caller's credentials instead of using the shared ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.CRM;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.Dynamics.CRM
{
    /// <summary>
    /// Connects to a Dynamics CRM 4.0 organization through its CrmService and MetadataService web
    /// services; without a configured user each run signs in with the caller's credentials.
    /// </summary>
    public class CrmConnector : IFlowConnector
    {
        public CrmConnectionParameters CrmConnectionParameters { get; private set; }

        internal string OrganizationName { get; private set; }
        internal string Url { get; private set; }
        internal string UserName { get; private set; }
        internal string Password { get; private set; }
        internal string Domain { get; private set; }

        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
        {
            // Missing keys and keys mapped to null both yield an empty string, so none of the
            // properties below is null after Initialize.
            string Get(string key) => configuration.TryGetValue(key, out var value) ? value ?? string.Empty : string.Empty;
            OrganizationName = Get(CrmConnectionParameters.CONFIG_ORGANIZATION_NAME_TAG);
            Url = Get(CrmConnectionParameters.CONFIG_URL_TAG);
            UserName = Get(CrmConnectionParameters.CONFIG_USER_NAME_TAG);
            Password = Get(CrmConnectionParameters.CONFIG_PASSWORD_TAG);
            Domain = Get(CrmConnectionParameters.CONFIG_DOMAIN_TAG);
            // Built even when the configured user is empty; in that case GetConnectionParameters
            // replaces it with new parameters on each call.
            CrmConnectionParameters = new CrmConnectionParameters(OrganizationName, Url, UserName, Password, Domain);
            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;

        public string InstanceName { get; private set; }

        public Guid? ConnectorId { get; private set; }

        /// <summary>
        /// A missing or empty configured user name means each run has to supply its own
        /// credentials.
        /// </summary>
        public bool RequiresAuthentication => string.IsNullOrEmpty(UserName);

        public bool TestCredentials(string user, string password)
        {
            try
            {
                // Only AuthenticationFailedException becomes false; any other exception propagates
                // to the caller. The call goes through the shared parameters, so Initialize must
                // have run first.
                CrmConnectionParameters.Authenticate(user, password);
                return true;
            }
            catch (AuthenticationFailedException)
            {
                return false;
            }
        }

        public IFlowConnectorTask ParseTask(XElement element)
        {
            // Parses the element into a task configuration and hands this connector to the task,
            // which later asks it for connection parameters.
            return new CrmConnectorTask(CrmTaskConfig.Parse(element), this);
        }

        /// <summary>The parameters a run uses: the configured user, or the caller's when none is configured.</summary>
        internal CrmConnectionParameters GetConnectionParameters(string userName, string password)
        {
            // Example: with UserName empty, a run by user "u" with password "p" gets new
            // parameters built from "u" and "p". With UserName set, the caller's values are
            // ignored and the shared instance is returned.
            return RequiresAuthentication
                ? new CrmConnectionParameters(OrganizationName, Url, userName, password, Domain)
                : CrmConnectionParameters;
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                yield return new ConnectorConfigurationKey(CrmConnectionParameters.CONFIG_ORGANIZATION_NAME_TAG, "Organization name");
                yield return new ConnectorConfigurationKey(CrmConnectionParameters.CONFIG_URL_TAG, "CRM web services address (ending with /mscrmservices/2007/)");
                yield return new ConnectorConfigurationKey(CrmConnectionParameters.CONFIG_USER_NAME_TAG, "User name");
                yield return new ConnectorConfigurationKey(CrmConnectionParameters.CONFIG_PASSWORD_TAG, "Password", ConnectorConfigurationKey.DataType.Password);
                yield return new ConnectorConfigurationKey(CrmConnectionParameters.CONFIG_DOMAIN_TAG, "Domain");
            }
        }

        /// <summary>
        /// Both export methods return the given dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            // Returns a new empty dictionary on every call.
            return new Dictionary<string, string>();
        }
    }
}
