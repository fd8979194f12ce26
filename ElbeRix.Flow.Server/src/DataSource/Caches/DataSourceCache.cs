/*
 * Wraps an IExtendedServerDataSource so that six of its sources (user, session, workflow,
 * connector, process and flow server object) are served through caching decorators, while every
 * other source property and operation passes straight through to the wrapped instance. All six
 * decorators share one ICacheSettings. Reset and Archive run on the store first and then clear all
 * six caches through ResetCache. IsArchiving and migration only delegate.
 */
using Elberix.Framework.Caching.Interfaces;
using ElbeRix.Flow.Server.Caches;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Caches
{
    public class DataSourceCache : IExtendedServerDataSource
    {
        public void MigrateDataSourceToLatestVersion()
        {
            // Delegates to the wrapped store; none of the caches is touched here.
            serverDataSource.MigrateDataSourceToLatestVersion();
        }

        /// <summary>
        /// The underlying data source; the decorators below wrap its sub-sources, and the uncached
        /// properties return its members directly.
        /// </summary>
        private readonly IExtendedServerDataSource serverDataSource;
        /// <summary>
        /// One decorator per cached sub-source; each is created once in the constructor and kept
        /// for the object's lifetime, so all callers share its entries.
        /// </summary>
        private readonly ConnectorSourceCache connectorSourceCache;
        private readonly WorkflowSourceCache workflowSourceCache;
        private readonly SessionSourceCache sessionSourceCache;
        private readonly Server.Caches.UserSourceCache userSourceCache;
        private readonly Server.Caches.ProcessSourceCache processSourceCache;
        private readonly FlowServerObjectSourceCache flowServerObjectSourceCache;

        public DataSourceCache(ICacheSettings cacheSettings, IExtendedServerDataSource serverDataSource)
        {
            this.serverDataSource = serverDataSource;
            

            // Each decorator wraps the matching sub-source read once from the wrapped store and
            // gets the same settings.
            userSourceCache = new UserSourceCache(cacheSettings, this.serverDataSource.UserSource);
            sessionSourceCache = new SessionSourceCache(cacheSettings, this.serverDataSource.SessionSource);
            workflowSourceCache = new WorkflowSourceCache(cacheSettings, this.serverDataSource.WorkflowSource);
            connectorSourceCache = new ConnectorSourceCache(cacheSettings, this.serverDataSource.ConnectorSource);
            processSourceCache = new ProcessSourceCache(cacheSettings, this.serverDataSource.ProcessSource);
            flowServerObjectSourceCache = new FlowServerObjectSourceCache(cacheSettings, this.serverDataSource.FlowServerObjectSource);
        }


        public IUserSource UserSource
        {
            // Returns the decorator instead of the raw source, so user reads and writes on this
            // property go through the cache.
            get { return userSourceCache; }
        }

        public ISessionSource SessionSource
        {
            get { return sessionSourceCache; }
        }

        public IWorkflowSource WorkflowSource
        {
            get { return workflowSourceCache; }
        }

        public IFlowServerObjectSource FlowServerObjectSource
        {
            get { return flowServerObjectSourceCache; }
        }

        public IConnectorSource ConnectorSource
        {
            get { return connectorSourceCache; }
        }

        public IProcessSource ProcessSource
        {
            get { return processSourceCache; }
        }

        /// <summary>
        /// From here on, properties are not cached and return the wrapped store's sources
        /// unchanged.
        /// </summary>
        public IEventSource EventSource => serverDataSource.EventSource;

        public IOpenIdConfigurationSource OpenIdConfigurationSource => serverDataSource.OpenIdConfigurationSource;

        public IApplicationPackageSource ApplicationPackageSource => serverDataSource.ApplicationPackageSource;

        public IMenuConfigurationSource MenuConfigurationSource => serverDataSource.MenuConfigurationSource;

        public IEnvironmentConfigurationSource EnvironmentConfigurationSource => serverDataSource.EnvironmentConfigurationSource;

        public IHelpRequestSource HelpRequestSource => serverDataSource.HelpRequestSource;

        public IAdSyncSource AdSyncSource => serverDataSource.AdSyncSource;

        public IExecutionSource ExecutionSource => serverDataSource.ExecutionSource;

        public ITaskCounterSource TaskCounterSource => serverDataSource.TaskCounterSource;

        public IMonitoredApplicationSource MonitoredApplicationSource => serverDataSource.MonitoredApplicationSource;

        public IMigrationSource MigrationSource => serverDataSource.MigrationSource;

        public IDeviceSource DeviceSource => serverDataSource.DeviceSource;

        public IExternalProviderSource ExternalProvidersSource => serverDataSource.ExternalProvidersSource;

        public void Reset()
        {
            // Resets the store and then clears the caches, so no entry read before the reset stays in use.
            serverDataSource.Reset();
            ResetCache();
        }

        public void Archive()
        {
            // Archiving changes the store's contents, so all caches are cleared afterwards in the
            // same way as in Reset.
            serverDataSource.Archive();
            ResetCache();
        }
        
        public bool IsArchiving()
        {
            return serverDataSource.IsArchiving();
        }

    

        /// <summary>
        /// Clears the six caches in turn and leaves the store as it is; this is also the one public
        /// way to drop cached entries without resetting the store.
        /// </summary>
        public void ResetCache()
        {
            userSourceCache.Reset();
            sessionSourceCache.Reset();
            workflowSourceCache.Reset();
            connectorSourceCache.Reset();
            processSourceCache.Reset();
            flowServerObjectSourceCache.Reset();
        }
    }
}
