/*
 * Entry point of the connector. The constructor builds a Unity container with interception and
 * registers the api source as a per-container singleton. CreateApiSource then registers the
 * private storage, the parsed configuration and the metadata service before resolving the api
 * source, so the order of these registrations matters. Credential tests go to the resolved api
 * source, and JSON export strips the password keys from the configuration.
 */
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.ConfigurationSubSection;
using ElbeRix.Flow.Engine;
using System.Data.Common;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    /// <summary>
    /// Connector class for the IFSApplications connector
    /// </summary>
    public class IFSApplicationsConnector : ApiConnectorBase<IFSConnectorConfiguration>
    {
        public static readonly string CachePath = "Cache";
        public IFSApplicationsConnector()
        {
            IconService = new IFSApplicationsConnectorIconService();
            container = new UnityContainer();
            // The interception extension is added before any registration that asks for policy
            // injection through interface interception.
            container.AddNewExtension<Interception>();
            // With a container-controlled lifetime the api source is created once per connector,
            // and every later resolve returns that same instance.
            container.RegisterType<IApiSource, IFSApplicationsApiSource>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<InterfaceInterceptor>());
        }

        public override IIconService IconService { get; }
        /// <summary>
        /// Each read of this property builds a new settings object.
        /// </summary>
        public override MethodSelectionUserInterfaceSettings MethodSelectionUISettings => new MethodSelectionUserInterfaceSettings
        {
            ShowFilterOnLoadedPanel = true,
            ShowFilterPanel = false,
            AsyncExpanding = true,
            LoadNodesOnDemand = true
        };

        private readonly IUnityContainer container;

        /// <summary>
        /// Is called by the engine in order to acquire an instance of the api source
        /// </summary>
        /// <param name="configuration">User configured settings for the connector</param>
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {

            // All of these registrations must happen before the Resolve call at the end, so that
            // the api source and metadata service can get their dependencies injected.
            container.RegisterInstance<IFlowConnectorPrivateStorage>(Storage, new ContainerControlledLifetimeManager());
            // Turns the raw key/value settings into the typed configuration and keeps it on the
            // connector as well as in the container.
            ConnectorConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<IFSConnectorConfiguration>(configuration);
            container.RegisterInstance(ConnectorConfiguration);
            container.RegisterType<IApiConnectorMetadataService, IFS10MetadataService>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<InterfaceInterceptor>());
             

            return container.Resolve<IApiSource>();
        }

        public override bool TestCredentials(string user, string password)
        {
            // Returns false when ApiSource is null or is not the IFS api source.
            return (ApiSource as IFSApplicationsApiSource)?.TestCredentials(user, password) ?? false;
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Changes the dictionary it is given and returns that same dictionary; removing a key
            // that is absent does nothing.
            configuration.Remove("password");
            configuration.Remove("designpassword");
            return configuration;
        }

    }
}
