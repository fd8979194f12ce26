using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource
{
    /// <summary>
    /// The server's store, one source per kind of data. The server (ElbeRix.Flow.Server) builds it; the shared services
    /// (ElbeRix.Flow.Server.SharedServices) and the jobs (ElbeRix.Flow.Server.IISService) reach it only through these interfaces.
    /// </summary>
    public interface IServerDataSource
    {
        IUserSource UserSource { get; }
        ISessionSource SessionSource { get; }
        IWorkflowSource WorkflowSource { get; }
        IFlowServerObjectSource FlowServerObjectSource { get; }
        IConnectorSource ConnectorSource { get; }
        IProcessSource ProcessSource { get; }
        IEventSource EventSource { get; }
        IOpenIdConfigurationSource OpenIdConfigurationSource { get; }
        IApplicationPackageSource ApplicationPackageSource { get; }
        IMenuConfigurationSource MenuConfigurationSource { get; }
        IEnvironmentConfigurationSource EnvironmentConfigurationSource { get; }
        IHelpRequestSource HelpRequestSource { get; }
        IAdSyncSource AdSyncSource { get; }
        IExecutionSource ExecutionSource { get; }
        ITaskCounterSource TaskCounterSource { get; }
        IMonitoredApplicationSource MonitoredApplicationSource { get; }
        IMigrationSource MigrationSource { get; }
        IDeviceSource DeviceSource { get; }
        IExternalProviderSource ExternalProvidersSource { get; }
    }

    /// <summary>
    /// A data source that can also be migrated, emptied and archived.
    /// </summary>
    public interface IExtendedServerDataSource : IServerDataSource
    {
        /// <summary>Brings the store's schema to the latest version; safe to call on every start.</summary>
        void MigrateDataSourceToLatestVersion();

        /// <summary>Deletes all stored data.</summary>
        void Reset();

        /// <summary>Moves data older than the archive setting into the archive.</summary>
        void Archive();

        bool IsArchiving();
    }
}
