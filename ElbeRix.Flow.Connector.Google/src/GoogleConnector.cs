/*
 * Connector that serves the API methods found in its own assembly. The constructor builds one
 * AssemblyApiSource, and CreateApiSource returns that same instance whatever configuration is
 * passed.
 */
using System.Collections.Generic;
using System.Reflection;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;

namespace ElbeRix.Flow.Connector.Google
{
    public class GoogleConnector : ApiConnectorBase
    {
        private readonly AssemblyApiSource apiSource;

        public GoogleConnector()
        {
            apiSource = new AssemblyApiSource(Assembly.GetExecutingAssembly());
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            return apiSource;
        }

        /// <summary>
        /// The configuration is exported unchanged.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public sealed override bool ValidateMethodInputInDesignTime => true;
    }
}
