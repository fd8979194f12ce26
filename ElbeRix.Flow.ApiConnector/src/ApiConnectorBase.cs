using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// A connector whose steps call operations of an API source: a step's command is a
    /// MethodCallTask (the chosen operation with the values of its inputs).
    /// </summary>
    public abstract class ApiConnectorBase : IFlowConnector
    {
        /// <summary>How the Studio's operation picker behaves for this connector.</summary>
        public class MethodSelectionUserInterfaceSettings
        {
            public bool ShowFilterPanel { get; set; }

            public bool ShowFilterOnLoadedPanel { get; set; }

            public bool AsyncExpanding { get; set; }

            public bool LoadNodesOnDemand { get; set; }
        }

        /// <summary>The configuration of the connector instance (as given to Initialize).</summary>
        public IReadOnlyDictionary<string, string> Configuration { get; private set; } = new Dictionary<string, string>();

        public IFlowConnectorPrivateStorage Storage { get; private set; }

        public string InstanceName { get; private set; }

        public Guid? ConnectorId { get; private set; }

        public IApiSource ApiSource { get; protected set; }

        public virtual bool HasCachableTasks => false;

        public virtual bool RequiresAuthentication => false;

        /// <summary>Whether the editor lets the user check the inputs at design time.</summary>
        public virtual bool ValidateMethodInputInDesignTime => false;

        public virtual bool SupportsOutputConfiguration => true;

        public virtual bool SupportsIterators => true;

        /// <summary>Whether the Studio keeps the metadata of this connector between calls.</summary>
        public virtual bool CacheMetadata => false;

        public virtual MethodSelectionUserInterfaceSettings MethodSelectionUISettings => new MethodSelectionUserInterfaceSettings();

        public virtual IIconService IconService => null;

        public virtual IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => Enumerable.Empty<ConnectorConfigurationKey>();

        public virtual void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId = null)
        {
            Configuration = configuration ?? new Dictionary<string, string>();
            Storage = storage;
            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
            ApiSource = CreateApiSource(Configuration);
        }

        /// <summary>Creates the API source for the instance configuration.</summary>
        public abstract IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration);

        public virtual bool TestCredentials(string user, string password)
        {
            return true;
        }

        public virtual IFlowConnectorTask ParseTask(XElement element)
        {
            return MethodCallTask.Parse(element, ApiSource);
        }

        public virtual Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public virtual Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public virtual Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// An API connector with typed settings: ConnectorConfiguration is read from the instance
    /// configuration before the API source is created.
    /// </summary>
    public abstract class ApiConnectorBase<T> : ApiConnectorBase where T : ConnectorConfiguration, new()
    {
        public T ConnectorConfiguration { get; protected set; }

        public override bool RequiresAuthentication => ConnectorConfiguration?.RequiresAuthentication ?? false;

        public override IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => Connector.ConnectorConfiguration.GetConfigurationKeys<T>();

        public override void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId = null)
        {
            ConnectorConfiguration = Connector.ConnectorConfiguration.FromDictionary<T>(configuration);
            base.Initialize(configuration, storage, connectorInstanceName, connectorId);
        }
    }

    /// <summary>
    /// An API connector whose operations are the methods of the [DisplayName] classes of its own
    /// assembly (see AssemblyApiSource). ConfigureApiSource passes the settings on,
    /// usually as CtorArguments of the API classes.
    /// </summary>
    public abstract class AssemblyApiConnector<T> : ApiConnectorBase<T> where T : ConnectorConfiguration, new()
    {
        public new AssemblyApiSource ApiSource
        {
            get => (AssemblyApiSource)base.ApiSource;
            protected set => base.ApiSource = value;
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            ApiSource = new AssemblyApiSource(GetType().Assembly);
            ConfigureApiSource();
            return ApiSource;
        }

        /// <summary>Sets up ApiSource (created for this assembly) from ConnectorConfiguration.</summary>
        public virtual void ConfigureApiSource()
        {
        }
    }
}
