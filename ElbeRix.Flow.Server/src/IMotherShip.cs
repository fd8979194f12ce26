/*
 * Central object through which server code reaches its shared components. These include the API
 * servers, typed caches, serializers, storage, the data source, licensing, configuration, and
 * domain services for portal, workflows, sessions, users and upgrades. Every member is a read-only
 * property, so consumers take collaborators from one object instead of building them. A second,
 * internal interface holds one flag on whether connector licenses are checked.
 */
using CacheManager.Core;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.ADSync;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Flow.Server.SharedServices.PineCode;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.UpgradeCompanion;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Server.SharedServices.Suitcases;

namespace ElbeRix.Flow.Server
{
    public interface IMotherShip
    {
        /// <summary>
        /// Most API servers are typed by ServerSitting. The subscription server is keyed by Guid
        /// instead.
        /// </summary>
        IRuntimeServer<ServerSitting> RuntimeServer { get; }
        IAuthenticationServer AuthenticationServer { get; }
        IExternalTokenExchangeService ExternalTokenExchangeService { get; }
        IWorkflowAdminServer<ServerSitting> WorkflowAdminServer { get; }
        /// <summary>
        /// Implemented by WorkflowSubscriptionServer, whose methods take Guid subscriber
        /// identities.
        /// </summary>
        IWorkflowSubscriptionServer<System.Guid> WorkflowSubscription { get; }
        IMenuConfigurationAdminServer<ServerSitting> MenuConfigurationServer { get; }
        IMonitoringServer<ServerSitting> MonitoringServer { get; }
        IBasicAdminServer<ServerSitting> BasicAdmin { get; }
        /// <summary>
        /// CacheManager caches, one item type each. The two portal workflow caches both hold
        /// TableTrinket, so only the property chosen tells them apart.
        /// </summary>
        ICacheManager<TokenWrapper> TokenWrapperCache { get; }
        ICacheManager<SharedWorkflowHeader> SharedWorkflowHeaderCache { get; }
        ICacheManager<TableTrinket> PortalWorkflowCache { get; }
        ICacheManager<TableTrinket> PortalWorkflowUserCache { get; }
        IEnvironmentConfigurationServer<ServerSitting> EnvironmentConfigurationServer { get; }
        IBrandingServer<ServerSitting> BrandingServer { get; }
        IApplicationPackageServer<ServerSitting> ApplicationPackageServer { get; }
        IComponentInstallationInfoServer ComponentInstallationInfoServer { get; }

        IServerLicense ServerLicense { get; }
        IConcurrentSessionEntries ConcurrentSessionEntries { get; }
        /// <summary>
        /// Three serializers are offered: a general ISerializer, a JSON serializer for trinkets,
        /// and one that handles object type names.
        /// </summary>
        ISerializer Serializer { get; }

        JsonTrinketSerializer JsonTrinketSerializer { get; }
        ISerializerWithObjectTypeNameHandling TypeNameHandler { get; }
        Services.IFlowConnectorTaskCache ConnectorTaskCache { get; }
        IConnectorTaskSupplier ConnectorTaskSupplier { get; }
        Microsoft.Extensions.Logging.ILogger Logger { get; }
        IXmlConnectorInfoProvider XmlConnectorInfoProvider { get; }
        /// <summary>
        /// Suitcase storage is reachable both as raw persistent storage and through its manager.
        /// </summary>
        IPersistentStorage SuitcaseStorage { get; }
        SuitcaseStorageManager SuitcaseStorageManager { get; }
        IExtendedServerDataSource DataSource { get; }
        IJobRunner JobRunner { get; }
        ITimeProvider TimeProvider { get; }
        IConnectorDocumentProvider ConnectorDocumentProvider { get; }
        Translations Translations { get; }
        NoneStatics NoneStatics { get; }
        IApplicationPackagePortalTabsService ApplicationPackagePortalTabsService { get; }
        IApplicationPackageService ApplicationPackageService { get; }
        IServerLicenseService ServerLicenseService { get; }
        IApplicationMetaDataService ApplicationMetaDataService { get; }
        IUserService UserService { get; }
        ISyncService SyncService { get; }
        IAuthenticateService AuthenticateService { get; }
        IConnectorTaskService ConnectorTaskService { get; }
        ILicenseUpdater LicenseUpdater { get; }
        IServerInstallationInfoUpdater ServerInstallationInfoUpdater { get; }
        IEventProcessorService EventProcessorService { get; }
        IWorkflowSchedulerService WorkflowSchedulerService { get; }
        IUsageFileGenerator UsageFileGenerator { get; }
        ICleanUpService CleanUpService { get; }
        IPortalDataSourceService PortalDataSourceService { get; }
        IPortalConnectorService PortalConnectorService { get; }
        IPortalExecutionService PortalExecutionService { get; }
        IPortalWorkflowService PortalWorkflowService { get; }
        IRsaKeyProvider RsaKeyProvider { get; }
        IWorkflowRunnerService WorkflowRunnerService { get; }
        /// <summary>
        /// PineCodeService and ExecutionService are concrete classes rather than interfaces, so
        /// substituting them means deriving from or changing those classes.
        /// </summary>
        PineCodeService PineCodeService { get; }
        ISessionService SessionService { get; }
        IWorkflowService WorkflowService { get; }
        IRoleTreeService RoleTreeService { get; }
        ILicenseValidator LicenseValidator { get; }
        IApplicationPackageFolderService ApplicationPackageFolderService { get; }
        IServerObjectVersionService ServerObjectVersionService { get; }
        IProcessService ProcessService { get; }
        ExecutionService ExecutionService { get; }
        /// <summary>
        /// The configuration type that ServerConfigBasedLockoutSettings reads its lockout limit and
        /// duration from.
        /// </summary>
        IServerConfiguration ServerConfiguration { get; }
        IUpgradeCompanionService UpgradeCompanionService { get; }
    }

    /// <summary>
    /// Visible only inside this assembly.
    /// </summary>
    internal interface IServerBehaviorProvider
    {
        bool ShouldCheckConnectorLicenses { get; }
    }
}
