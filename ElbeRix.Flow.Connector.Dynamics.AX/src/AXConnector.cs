/*
 * Turns the designer's key/value settings into an AXConnectorConfig and resolves the connector's
 * API source from a private Unity container. The metadata, query and connector services are built
 * from that config. They are registered as container-held singletons behind interface proxies, so
 * method attributes such as the open-and-close handlers run around each call. CreateApiSource must
 * run before RequiresAuthentication or TestCredentials, because both read the stored
 * configuration.
 */
using System.Collections.Generic;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Connector.TaskAuthorization;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

using AxOperations = ElbeRix.Flow.Connector.Dynamics.AX.Contracts;
using Daxat = ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX;

namespace ElbeRix.Flow.Connector.Dynamics.AX
{
    /// <summary>
    /// Implementation of the Microsoft Dynamics AX connector.
    /// </summary>
    public class AXConnector : ApiConnectorBase
    {
        /// <summary>
        /// Each connector instance has its own container, so each connector gets its own singleton
        /// services and registered configuration.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// Gets the user interface settings of this connector.
        /// </summary>
        public override MethodSelectionUserInterfaceSettings MethodSelectionUISettings
        {
            get
            {
                return new MethodSelectionUserInterfaceSettings()
                {
                    ShowFilterPanel = false,
                    AsyncExpanding = true,
                    LoadNodesOnDemand = true
                };
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AXConnector"/> class.
        /// </summary>
        public AXConnector()
        {
            this.container = new UnityContainer();

            // The Interception extension lets the InterceptionBehavior and Interceptor members
            // below wrap resolved objects in proxies.
            this.container.AddNewExtension<Interception>();
            // Each service is a single instance per container. InterfaceInterceptor with
            // PolicyInjectionBehavior hands out an interface proxy, so calls made through the
            // interface run the HandlerAttribute handlers on the target method, while calls made
            // directly on the concrete class do not.
            this.container.RegisterType<Daxat.IAXMetadataService, Daxat.AXMetadataService>(new ContainerControlledLifetimeManager(), new InterceptionBehavior<PolicyInjectionBehavior>(), new Interceptor<InterfaceInterceptor>());
            this.container.RegisterType<Daxat.IAXQueryService, Daxat.QueryService>(new ContainerControlledLifetimeManager(), new InterceptionBehavior<PolicyInjectionBehavior>(), new Interceptor<InterfaceInterceptor>());
            this.container.RegisterType<Daxat.IAXConnectorService, Daxat.AXConnectorService>(new ContainerControlledLifetimeManager(), new InterceptionBehavior<PolicyInjectionBehavior>(), new Interceptor<InterfaceInterceptor>());
            // DynamicsAXApiSource takes the three services above through its constructor, so
            // resolving it pulls in the same singleton instances the handlers later resolve.
            this.container.RegisterType<IApiSource, DynamicsAXApiSource>(new ContainerControlledLifetimeManager(), new InterceptionBehavior<PolicyInjectionBehavior>(), new Interceptor<InterfaceInterceptor>());
        }

        public AXConnector(IUnityContainer container)
        {
        }

        /// <summary>
        /// Creates the AX connector API source.
        /// </summary>
        /// <param name="configuration">A key/value pairs with configuration sent by the designer.</param>
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Kept on the connector as well as in the container, because RequiresAuthentication
            // and TestCredentials read it from this field.
            this.connectorConfiguration = ReadGlobalConfiguration(configuration);
            // This must be registered before the first Resolve, since the service constructors
            // take an AXConnectorConfig. Once the singletons exist, a later call registers the new
            // object, but Resolve returns the already-built source, whose services keep the
            // configuration they were created with.
            container.RegisterInstance(connectorConfiguration);
            return container.Resolve<IApiSource>();
        }

        public static readonly string CachePath = "Cache";

        /// <summary>
        /// Gets the configuration keys used by this connector.
        /// </summary>
        public override IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                // These key names match the AXConnectorConfig tag constants that
                // ReadGlobalConfiguration switches on, so a value entered for a key here lands in
                // the matching config property.
                yield return new ConnectorConfigurationKey("serverName", "Dynamics AX Service Address");
                yield return new ConnectorConfigurationKey("user", "Username");
                yield return new ConnectorConfigurationKey("password", "Password", ConnectorConfigurationKey.DataType.Password);
                yield return new ConnectorConfigurationKey("domain", "AX User Domain");
                yield return new ConnectorConfigurationKey("windowsdomain", "Windows User Domain");
                yield return new ConnectorConfigurationKey("port", "Server Port");
            }
        }

        /// <summary>
        /// Gets a the configuration to save in the flow definition.
        /// </summary>
        /// <param name="configuration">The configuration for export.</param>
        /// <returns>The configuration to save.</returns>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Removes the entry from the caller's own dictionary and returns that same object; if
            // no password key is present, Remove does nothing.
            configuration.Remove("password");

            return configuration;
        }

        /// <summary>
        /// Gets the AX configuration stored in this connector.
        /// </summary>
        private Daxat.AXConnectorConfig connectorConfiguration;

        /// <summary>
        /// Gets a value indicating whether this connector requires authentication or not.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get
            {
                // True when the configured AX user is null or empty; reading this before
                // CreateApiSource has set the field throws a NullReferenceException.
                return string.IsNullOrEmpty(this.connectorConfiguration.DynamicsAXUser);
            }
        }

        /// <summary>
        /// Tests the specified user credentials.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        public override bool TestCredentials(string user, string password)
        {
            try
            {
                // Uses the supplied user and password but copies the server, port and both domains
                // from the stored configuration, leaving the stored object itself untouched.
                var config = new Daxat.AXConnectorConfig
                {
                    DynamicsAXPwd = password,
                    DynamicsAXUser = user,
                    DynamicsAXUserDomain = this.connectorConfiguration.DynamicsAXUserDomain,
                    ServerName = this.connectorConfiguration.ServerName,
                    ServerPort = this.connectorConfiguration.ServerPort,
                    WindowsUserDomain = this.connectorConfiguration.WindowsUserDomain
                };

                // Built directly rather than resolved from the container, so no interception runs
                // and Open and Close are called explicitly; Open followed by Close without an
                // exception is the whole test.
                var metaSvc = new Daxat.AXMetadataService(config);
                metaSvc.Open();
                metaSvc.Close();

                return true;
            }
            catch
            {
                // Any exception, including a NullReferenceException from a missing stored
                // configuration, is reported as failed credentials rather than rethrown.
                return false;
            }
        }

        /// <summary>
        /// Reads the global configuration based on the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private static Daxat.AXConnectorConfig ReadGlobalConfiguration(IReadOnlyDictionary<string, string> configuration)
        {
            var serverName = string.Empty;
            var user = string.Empty;
            var pass = string.Empty;
            var port = string.Empty;
            var domain = string.Empty;
            var windowsDomain = string.Empty;

            // Keys are matched exactly and case-sensitively against the tag constants; unknown
            // keys are ignored, and any tag that is absent stays an empty string.
            foreach (var key in configuration.Keys)
            {
                var paramValue = configuration[key];
                switch (key)
                {
                    case Daxat.AXConnectorConfig.CONFIG_SERVER_NAME_TAG:
                        serverName = paramValue;
                        break;
                    case Daxat.AXConnectorConfig.CONFIG_USER_TAG:
                        user = paramValue;
                        break;
                    case Daxat.AXConnectorConfig.CONFIG_PASSWORD_TAG:
                        pass = paramValue;
                        break;
                    case Daxat.AXConnectorConfig.CONFIG_OBJECT_SERVER_PORT_TAG:
                        port = paramValue;
                        break;
                    case Daxat.AXConnectorConfig.CONFIG_AX_USER_DOMAIN_TAG:
                        domain = paramValue;
                        break;
                    case Daxat.AXConnectorConfig.CONFIG_WIN_USER_DOMAIN_TAG:
                        windowsDomain = paramValue;
                        break;
                }
            }

            // For example, {serverName: ax01, port: 2712} yields ServerName ax01 and ServerPort
            // 2712, with the user, password and both domains set to empty strings.
            return new Daxat.AXConnectorConfig
            {
                ServerName = serverName,
                DynamicsAXUser = user,
                DynamicsAXPwd = pass,
                ServerPort = port,
                DynamicsAXUserDomain = domain,
                WindowsUserDomain = windowsDomain,
            };
        }
    }
}
