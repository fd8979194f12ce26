/*
 * Bundles the server configuration, logger, serializers, storage, caches and every service and
 * server endpoint into one object behind IMotherShip. The constructor stores each dependency in a
 * get-only property, so the set of services is fixed once the object exists; nothing is created,
 * checked or started here. MotherShipFactory.CreateMotherShip builds it and Global keeps the
 * single instance in a static field. Callers such as the start page reach it through the app
 * context to read the configuration and the pin code service.
 */
using System;
using CacheManager.Core;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.ADSync;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Flow.Server.SharedServices.PineCode;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace ElbeRix.Flow.Server
{
    /// <summary>
    /// Pattern for the prima donna of the datasource, it is the one that creates all services and exposes it both to the WCF services and the MVC-controllers.
    /// </summary>
    public class MotherShip : IMotherShip
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MotherShip(
        IServerConfiguration serverConfiguration,
        ILogger logger, 
        ITimeProvider timeProvider, 
        ISerializer serializer, 
        JsonTrinketSerializer jsonTrinketSerializer, 
        ISerializerWithObjectTypeNameHandling typeNameHandler,
        Translations translations,
        NoneStatics noneStatics,
        IPersistentStorage suitcaseStorage,
        SuitcaseStorageManager suitcaseStorageManager,
        IExtendedServerDataSource dataSource,
        ICacheManager<TokenWrapper> tokenWrapperCache,
        ICacheManager<SharedWorkflowHeader> sharedWorkflowHeaderCache,
        ICacheManager<TableTrinket> portalWorkflowCache,
        ICacheManager<TableTrinket> portalWorkflowUserCache,
        IServerLicense serverLicense,
        IConcurrentSessionEntries concurrentSessionEntries,
        IConnectorDocumentProvider connectorDocumentProvider,
        IXmlConnectorInfoProvider connectorInfoProvider,
        IWorkflowSubscriptionServer<Guid> workflowSubscriptionServer,
        IExternalTokenExchangeService externalTokenExchangeService,
        IMenuConfigurationAdminServer<ServerSitting> menuConfigurationServerAdminServer,
        IBrandingServer<ServerSitting> brandingServer,
        IConnectorTaskSupplier connectorTaskSupplier,
        IFlowConnectorTaskCache connectorTaskCache,
        IApplicationPackagePortalTabsService applicationPackagePortalTabsService,
        IApplicationPackageService applicationPackageService,
        IServerLicenseService serverLicenseService,
        IApplicationMetaDataService applicationMetaDataService,
        IUserService userService,
        ISyncService syncService,
        IJobRunner jobRunner,
        IApplicationPackageServer<ServerSitting> applicationPackageServer,
        IBasicAdminServer<ServerSitting> basicAdminServer,
        IAuthenticationServer authenticationServer,
        IAuthenticateService authenticationService,
        IRuntimeServer<ServerSitting> runtimeServer,
        IEnvironmentConfigurationServer<ServerSitting> environmentConfigurationServerServer,
        IConnectorTaskService connectorTaskService,
        IMonitoringServer<ServerSitting> monitoringServer,
        IComponentInstallationInfoServer componentInstallationInfoServer,
        IWorkflowAdminServer<ServerSitting> workflowAdminServerServer,
        ILicenseUpdater licenseUpdater,
        IServerInstallationInfoUpdater serverInstallationInfoUpdater,
        IEventProcessorService eventProcessorService,
        IWorkflowSchedulerService workflowSchedulerService,
        IUsageFileGenerator usageFileGenerator,
        ICleanUpService cleanUpService,
        IPortalDataSourceService portalDataSourceService,
        IPortalConnectorService portalConnectorService,
        IPortalExecutionService portalExecutionService,
        IPortalWorkflowService portalWorkflowService,
        IRsaKeyProvider rsaKeyProvider,
        IWorkflowRunnerService workflowRunnerService,
        PineCodeService pineCodeService,
        ISessionService sessionService,
        IWorkflowService workflowService,
        IRoleTreeService roleTreeService,
        ILicenseValidator licenseValidator,
        IApplicationPackageFolderService applicationPackageFolderService,
        IServerObjectVersionService serverObjectVersionService,
        IProcessService processService,
        ExecutionService executionService,
        IUpgradeCompanionService upgradeCompanionService)
        {
            // These are plain assignments with no calls or checks, so their order has no effect. A
            // null argument is stored as null and only fails when a caller uses that property.
            this.ServerConfiguration = serverConfiguration;
            
            this.Logger = logger;
            this.NoneStatics = noneStatics;
            this.TimeProvider = timeProvider;
            this.Serializer = serializer;
            this.JsonTrinketSerializer = jsonTrinketSerializer;
            this.Translations = translations;
            this.TypeNameHandler = typeNameHandler;
            this.SuitcaseStorage = suitcaseStorage;
            this.SuitcaseStorageManager = suitcaseStorageManager;
            this.DataSource = dataSource;
            this.ServerLicense = serverLicense;
            this.ConcurrentSessionEntries = concurrentSessionEntries;
            this.ConnectorDocumentProvider = connectorDocumentProvider;
            // Several properties are named differently from their parameters:
            // connectorInfoProvider becomes XmlConnectorInfoProvider, workflowSubscriptionServer
            // becomes WorkflowSubscription, menuConfigurationServerAdminServer becomes
            // MenuConfigurationServer and basicAdminServer becomes BasicAdmin, and the two
            // parameters ending in ServerServer lose the doubled suffix.
            this.XmlConnectorInfoProvider = connectorInfoProvider;
            this.WorkflowSubscription = workflowSubscriptionServer;
            this.ExternalTokenExchangeService = externalTokenExchangeService;
            this.MenuConfigurationServer = menuConfigurationServerAdminServer;
            this.BrandingServer = brandingServer;
            this.ConnectorTaskSupplier = connectorTaskSupplier;
            this.ApplicationPackagePortalTabsService = applicationPackagePortalTabsService;
            this.ApplicationPackageService = applicationPackageService;
            this.ServerLicenseService = serverLicenseService;
            this.ApplicationMetaDataService = applicationMetaDataService;
            this.UserService = userService;
            this.SyncService = syncService;
            this.JobRunner = jobRunner;
            this.ApplicationPackageServer = applicationPackageServer;
            this.BasicAdmin = basicAdminServer;
            this.AuthenticationServer = authenticationServer;
            // AuthenticationServer and AuthenticateService are separate dependencies of different
            // interfaces, and the parameter named authenticationService feeds AuthenticateService,
            // not AuthenticationServer.
            this.AuthenticateService = authenticationService;
            this.RuntimeServer = runtimeServer;
            this.EnvironmentConfigurationServer = environmentConfigurationServerServer;
            this.ConnectorTaskService = connectorTaskService;
            this.MonitoringServer = monitoringServer;
            this.ComponentInstallationInfoServer = componentInstallationInfoServer;
            this.WorkflowAdminServer = workflowAdminServerServer;
            // Global's startup action calls DownloadLicenseIfNeeded on this before anything else.
            this.LicenseUpdater = licenseUpdater;
            this.ServerInstallationInfoUpdater = serverInstallationInfoUpdater;
            this.EventProcessorService = eventProcessorService;
            this.WorkflowSchedulerService = workflowSchedulerService;
            this.UsageFileGenerator = usageFileGenerator;
            this.CleanUpService = cleanUpService;
            this.PortalDataSourceService = portalDataSourceService;
            this.PortalConnectorService = portalConnectorService;
            this.PortalExecutionService = portalExecutionService;
            this.PortalWorkflowService = portalWorkflowService;
            this.RsaKeyProvider = rsaKeyProvider;
            this.WorkflowRunnerService = workflowRunnerService;
            // The start page reads the current pin code from this service only when
            // VerboseServerInfo is on, and it shows an empty code as an empty string rather than
            // formatting it into groups.
            this.PineCodeService = pineCodeService;
            this.SessionService = sessionService;
            this.WorkflowService = workflowService;
            this.RoleTreeService = roleTreeService;
            this.LicenseValidator = licenseValidator;
            this.ApplicationPackageFolderService = applicationPackageFolderService;
            this.ServerObjectVersionService = serverObjectVersionService;
            this.ProcessService = processService;
            this.ExecutionService = executionService;
            this.UpgradeCompanionService = upgradeCompanionService;

            // The caches come from the same parameter list as the services. The two TableTrinket
            // caches have identical types, so the compiler cannot catch them being passed in
            // swapped order; only parameter position decides which becomes PortalWorkflowCache and
            // which PortalWorkflowUserCache.
            this.TokenWrapperCache = tokenWrapperCache;
            this.SharedWorkflowHeaderCache = sharedWorkflowHeaderCache;
            this.PortalWorkflowCache = portalWorkflowCache;
            this.PortalWorkflowUserCache = portalWorkflowUserCache;
            this.ConnectorTaskCache = connectorTaskCache;
        }

        /// <summary>
        /// Global reads EnableTelemetry from this, and the start page reads VerboseServerInfo,
        /// PublicServerAddress, InstallationName and ShowServerVersion; the start page hides its
        /// server info form when VerboseServerInfo is false.
        /// </summary>
        public IServerConfiguration ServerConfiguration { get; }

        public IApplicationPackageFolderService ApplicationPackageFolderService { get; }

        public IServerObjectVersionService ServerObjectVersionService { get; }

        public IProcessService ProcessService { get; }

        /// <summary>
        /// ExecutionService, PineCodeService, SuitcaseStorageManager, JsonTrinketSerializer,
        /// Translations and NoneStatics are exposed as concrete classes rather than interfaces, so
        /// replacing one means supplying that class or a subclass of it.
        /// </summary>
        public ExecutionService ExecutionService { get; }

        public IUpgradeCompanionService UpgradeCompanionService { get; }

        public ILicenseValidator LicenseValidator { get; }

        public IRuntimeServer<ServerSitting> RuntimeServer { get; }

        public IAuthenticationServer AuthenticationServer { get; }

        public IAuthenticateService AuthenticateService { get; }

        public IExternalTokenExchangeService ExternalTokenExchangeService { get; }

        public IWorkflowAdminServer<ServerSitting> WorkflowAdminServer { get; }

        /// <summary>
        /// Downloading license
        /// </summary>
        public ILicenseUpdater LicenseUpdater { get; }

        /// <summary>
        /// Global's startup action calls SendInstallationInfoToFlowHome on this right after the
        /// license check.
        /// </summary>
        public IServerInstallationInfoUpdater ServerInstallationInfoUpdater { get; }

        /// <summary>
        /// The service that processes the events in the datasource
        /// </summary>
        public IEventProcessorService EventProcessorService { get; } 

        /// <summary>
        /// The service that automatically schedules new workflows.
        /// </summary>
        public IWorkflowSchedulerService WorkflowSchedulerService { get; }


        /// <summary>
        /// The usage file generator service that creates the license_usage.json file in the server folder.
        /// </summary>
        public IUsageFileGenerator UsageFileGenerator { get; }

        /// <summary>
        /// The service that will remove old log entries and unreferenced binaries from the datasource.
        /// </summary>
        public ICleanUpService CleanUpService { get; }

        /// <summary>
        /// The portal services are stored apart from PortalWorkflowCache and
        /// PortalWorkflowUserCache, and nothing in this class connects them.
        /// </summary>
        public IPortalDataSourceService PortalDataSourceService { get; }
        public IPortalConnectorService PortalConnectorService { get; }
        public IPortalExecutionService PortalExecutionService { get; }
        public IPortalWorkflowService PortalWorkflowService { get; }
        public IRsaKeyProvider RsaKeyProvider { get; }
        public IWorkflowRunnerService WorkflowRunnerService { get; }

        /// <summary>
        /// Pincode protection for workflows.
        /// </summary>
        public PineCodeService PineCodeService { get; }
        public ISessionService SessionService { get; }
        public IWorkflowService WorkflowService { get; }

        public IRoleTreeService RoleTreeService { get; }
        /// <summary>
        /// For consuming limited web subscriptions,
        /// originally used by refreshing apps but searches
        /// for sitting heartbeat from client might still occur.
        /// </summary>
        public IWorkflowSubscriptionServer<Guid> WorkflowSubscription { get; }
        public IMenuConfigurationAdminServer<ServerSitting> MenuConfigurationServer { get; }
        public IMonitoringServer<ServerSitting> MonitoringServer { get; }
        public IBasicAdminServer<ServerSitting> BasicAdmin { get; }

        /// <summary>
        /// The typed caches arrive ready-made; MotherShip only exposes them and neither configures
        /// their expiry nor clears them.
        /// </summary>
        public ICacheManager<TokenWrapper> TokenWrapperCache { get; }
        public ICacheManager<SharedWorkflowHeader> SharedWorkflowHeaderCache { get; }
        public ICacheManager<TableTrinket> PortalWorkflowCache { get; }
        public ICacheManager<TableTrinket> PortalWorkflowUserCache { get; }

        public IEnvironmentConfigurationServer<ServerSitting> EnvironmentConfigurationServer { get; }
        public IBrandingServer<ServerSitting> BrandingServer { get; }
        public IApplicationPackageServer<ServerSitting> ApplicationPackageServer { get; }
        public IComponentInstallationInfoServer ComponentInstallationInfoServer { get; }
        public IServerLicense ServerLicense { get; }
        public IConcurrentSessionEntries ConcurrentSessionEntries { get; }
        /// <summary>
        /// Three serializers are kept side by side: the general ISerializer, the
        /// JsonTrinketSerializer, and TypeNameHandler, which comes from the typeNameHandler
        /// parameter and is typed for object type name handling. Which one a caller gets depends on
        /// the property it reads.
        /// </summary>
        public ISerializer Serializer { get; }
        public JsonTrinketSerializer JsonTrinketSerializer { get; }
        public ISerializerWithObjectTypeNameHandling TypeNameHandler { get; }
        public IFlowConnectorTaskCache ConnectorTaskCache { get; }
        public IApplicationPackagePortalTabsService ApplicationPackagePortalTabsService { get; }
        public IApplicationPackageService ApplicationPackageService { get; }
        public IServerLicenseService ServerLicenseService { get; }
        public IApplicationMetaDataService ApplicationMetaDataService { get; }
        public IUserService UserService { get; }
        public ISyncService SyncService { get; }
        public IConnectorTaskSupplier ConnectorTaskSupplier { get; }
        public ILogger Logger { get; }
        public IXmlConnectorInfoProvider XmlConnectorInfoProvider { get; }
        /// <summary>
        /// SuitcaseStorage and SuitcaseStorageManager arrive as separate parameters, so nothing
        /// here ties the manager to this storage instance.
        /// </summary>
        public IPersistentStorage SuitcaseStorage { get; }
        public SuitcaseStorageManager SuitcaseStorageManager { get; }
        /// <summary>
        /// During Application_Start, Global passes this data source's ConnectorSource to connector
        /// synchronization and then calls MigrateDataSourceToLatestVersion on it.
        /// </summary>
        public IExtendedServerDataSource DataSource { get; }
        /// <summary>
        /// May be null: Global starts and stops it with null-conditional calls, so a MotherShip
        /// without a job runner still starts and shuts down.
        /// </summary>
        public IJobRunner JobRunner { get; }
        public ITimeProvider TimeProvider { get; }
        public IConnectorDocumentProvider ConnectorDocumentProvider { get; }
        public Translations Translations { get; }
        public NoneStatics NoneStatics { get; }
        /// <summary>
        /// Global uses this to instantiate connectors whose authentication requirement is unknown,
        /// so it has to work before Bootstrapper.Run is called.
        /// </summary>
        public IConnectorTaskService ConnectorTaskService { get; }
    }
}
