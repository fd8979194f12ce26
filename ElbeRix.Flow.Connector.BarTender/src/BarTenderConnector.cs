/*
 * Builds BarTender API sources from a flat configuration dictionary, blanks stored passwords
 * before configuration is exported, and runs delegates under a configured Windows identity.
 * CreateApiSource stores the parsed configuration that CacheMetadata later reads, so it must run
 * first.
 */
using ElbeRix.Flow.ApiConnector;
using System;
using System.Collections.Generic;
using System.Security.Authentication;

using SimpleImpersonation;

namespace ElbeRix.Flow.Connector.BarTender
{
    public class BarTenderConnector : ApiConnectorBase<BarTenderConnectorConfiguration>
    {
        public BarTenderConnector()
        {
            IconService = new BarTenderConnectorIconService();
        }

        public override IIconService IconService { get; }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            ConnectorConfiguration = Connector.ConnectorConfiguration.FromDictionary<BarTenderConnectorConfiguration>(configuration);
            return new BarTenderApiSource(ConnectorConfiguration);
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            var config = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<BarTenderConnectorConfiguration>(configuration);
            // Both identities lose their password, while their domain and user are exported as
            // stored.
            config.DesignTimeIdentity.Password = string.Empty;
            config.RunTimeIdentity.Password = string.Empty;
            return config.ToDictionary();
        }
        
        /// <summary>
        /// This is an exact, case-sensitive match: only "Yes" enables caching, and "yes" or any
        /// other value counts as off.
        /// </summary>
        public override bool CacheMetadata => ConnectorConfiguration.CacheMetadata == "Yes";

        public override bool SupportsOutputConfiguration => true;

        public override bool SupportsIterators => false;

        internal static T WhileImpersonated<T>(Identity asIdentity, Func<T> func)
        {
            // A null or empty user runs the delegate under the current process identity, with no
            // logon.
            if (string.IsNullOrEmpty(asIdentity.User))
            {
                return func.Invoke();
            }
            // Disposing the returned handle at the end of the using block ends the impersonation,
            // even if the delegate throws.
            using (Impersonation.LogonUser(asIdentity.Domain, asIdentity.User, asIdentity.Password, LogonType.Interactive))
            {
                return func.Invoke();
            }
        }
    }
}
