/*
 * Builds the server's components one at a time. Each public method takes its collaborators as
 * parameters and returns a service, source, cache, server or decorator, so the caller decides the
 * object graph and which instances are shared. The class holds no fields, so callers must invoke
 * the methods in dependency order: the license before the validators and session counters, the
 * workflow runner before the scheduler, and the scheduler before the job runner. StorageSettings
 * picks the file, SQL Server, Azure and cache back ends. IServerConfiguration values are read when
 * each object is built and passed into its constructor.
 */
using CacheManager.Core;

using Microsoft.Extensions.Logging;

using Elberix.Framework.Caching.Factory;
using Elberix.Framework.Caching.Interfaces;
using Elberix.Framework.Caching.Providers;
using Elberix.FlowHome.Flow.Contract.License;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;
using ElbeRix.Cryptography.StringEncryption;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Home.Client.CustomerInstallation;
using ElbeRix.Flow.Server.ApiImplementation;
using ElbeRix.Flow.Server.ApiImplementation.Lockout;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Caches;
using ElbeRix.Flow.Server.DataSource.FileBased;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.SQLServerBased;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.IISService;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.Services.Portal;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.ADSync;
using ElbeRix.Flow.Server.SharedServices.Connector;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Flow.Server.SharedServices.PineCode;
using ElbeRix.Flow.Server.SharedServices.PushNotifications;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Flow.Server.SharedServices.Telemetry;
using ElbeRix.Flow.Server.SharedServices.TokenEndpoints;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Flow.Server.StorageFactories;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Flow.Server.Vault.Azure;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.DotNet.Storage.FactoryEnums;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Portal.Interop;

using System;
using System.Net.Http;

using ADSync = ElbeRix.Flow.Server.SharedServices.ADSync;
using ApplicationPackage = ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using Licensing = ElbeRix.Flow.Server.SharedServices.Licensing;

namespace ElbeRix.Flow.Server {
    /// <summary>
    /// Has no fields and no constructor logic. Any instance behaves the same, and keeping the
    /// returned objects and handing them to later calls is left to the caller. Most methods use
    /// new, so calling one twice gives two independent objects rather than a shared one.
    /// </summary>
    public class CompositionFactory {
        /// <summary>
        /// A path starting with "~" is an application-relative virtual path and is mapped to a
        /// physical folder by the hosting environment before the sub-folder is appended. Any other
        /// path is used as given, so "D:\Flow" with "Data" gives "D:\Flow\Data". A null path throws
        /// at StartsWith before anything is combined.
        /// </summary>
        private static string CombinePath(string path, string subPath) => System.IO.Path.Combine((path.StartsWith("~") ? System.Web.Hosting.HostingEnvironment.MapPath(path) : path), subPath);
        /// <summary>
        /// Builds a cache that keeps entries in process memory, because UseOnlyDistributedCache is
        /// false and no other setting is supplied. Each call creates a separate cache, so the
        /// connector task supplier and the flow connector task cache never see each other's
        /// entries.
        /// </summary>
        private static ICacheManager<T> CreateInMemoryCache<T>() where T : class
          => new CacheManagerFactory<T>(new Elberix.Framework.Caching.Providers.CacheSettings { UseOnlyDistributedCache=false }).Create();

        /// <summary>
        /// Creates one Log4NetLogger and returns it under both logging interfaces. Writes through
        /// either tuple member therefore reach the same logger. Later methods take INcLogger or the
        /// Microsoft ILogger depending on which API they were written against.
        /// </summary>
        public (INcLogger NcLogger, Microsoft.Extensions.Logging.ILogger MicrosoftLogger) CreateLogger() {
            var logger = new Log4NetLogger();
            return (logger, logger);
        }


        /// <summary>
        /// Returns a new TimeProvider behind ITimeProvider. CreateSyncService is the only method in
        /// this factory that takes one.
        /// </summary>
        public ITimeProvider CreateTimeProvider() => new TimeProvider();

        /// <summary>
        /// Returns a new translations object. No other method here takes it, so it goes straight
        /// back to the caller.
        /// </summary>
        public ElbeRix.Flow.Strings.Translations CreateTranslations() => new Strings.Translations();

        /// <summary>
        /// The plain JSON serializer is the one that CreateWorkflowService,
        /// CreateEventRegistrerService and CreateEventProcessorService accept as ISerializer.
        /// </summary>
        public ISerializer CreateSerializer() => new JsonDotNetSerializer();
        /// <summary>
        /// The trinket serializer gets an engine-specific converter at construction. Trinket values
        /// are therefore converted by that converter rather than by default JSON handling.
        /// </summary>
        public JsonTrinketSerializer CreateTrinketSerializer() => new JsonTrinketSerializer(new Engine.JsonTrinketEngineConverter());
        /// <summary>
        /// A separate serializer variant whose interface name indicates handling of object type
        /// names. No other method in this factory consumes it.
        /// </summary>
        public ISerializerWithObjectTypeNameHandling CreateTypeNameHandler() => new JsonDotNetSerializerWithObjectTypeNameHandling();

        //Storages
        public IPersistentStorage CreateTreasureStorage(StorageSettings storageSettings)
                => SectorStoreFactory.CreateSectorStorage(storageSettings.ForSector, CombinePath(storageSettings.StorageDiskPath, "Treasures"), "Treasures");

        /// <summary>
        /// Follows the same pattern as the treasure storage above. The sector settings choose the
        /// engine, the disk location is StorageDiskPath plus a fixed folder, and the same word is
        /// used as both folder and store name. Treasure storage goes to NoneStatics and
        /// CleanUpService, while this suitcase storage is meant for CreateSuitcaseStorageManager.
        /// </summary>
        public IPersistentStorage CreateSuitcaseStorage(StorageSettings storageSettings)
                => SectorStoreFactory.CreateSectorStorage(storageSettings.ForSector, CombinePath(storageSettings.StorageDiskPath, "SuitcaseData"), "SuitcaseData");

        /// <summary>
        /// The manager wraps the suitcase storage. CreateSessionService, CreateSuitcaseService and
        /// CreateRuntimeServer each take a SuitcaseStorageManager, so the caller creates it once
        /// and passes it to all three.
        /// </summary>
        public SuitcaseStorageManager CreateSuitcaseStorageManager(IPersistentStorage suitcaseStorage)
            => new SuitcaseStorageManager(suitcaseStorage);

        /// <summary>
        /// Picks a vault back end and a database back end independently, then wraps the result in a
        /// cache. That gives four combinations; for example, a file-system vault with SQL Server
        /// keeps vault data under the data folder and records in the database. Loggers and archive
        /// settings are passed through unchanged.
        /// </summary>
        public IExtendedServerDataSource CreateExtendedDataSource(INcLogger ncLogger, StorageSettings storageSettings)
        {
            // The same Data folder is used both by the file-system vaults and by the file-based
            // database, so the two share one directory when both are file based.
            string dataPath = CombinePath(storageSettings.StorageDiskPath, "Data");
            // Only FileOrBlobEngine.FileSystem gives local vaults under dataPath. Every other
            // vault type goes to the Azure factory with the full vault settings, and dataPath is
            // ignored for it.
            Vault.VaultContainer vaults = storageSettings.ForVault.Type == FileOrBlobEngine.FileSystem
                ? Vault.VaultContainerFactory.AllVaults(dataPath)
                : Vault.Azure.VaultContainerFactory.AllVaults(storageSettings.ForVault);
            // Only DataBaseEngine.File selects the file-based source in dataPath. Every other
            // engine value is treated as SQL Server and uses ForDatabase.ConnectionString. Both
            // variants receive the vaults chosen above and the archive settings.
            IExtendedServerDataSource coreDataSource = storageSettings.ForDatabase.Type == DataBaseEngine.File
                ? DataSourceFactory.InitNewFileBased(ncLogger, dataPath, vaults, storageSettings.ForArchive)
                : DataSourceFactory.InitSqlServerBased(ncLogger, storageSettings.ForDatabase.ConnectionString, vaults, storageSettings.ForArchive);
            // The caller gets the caching wrapper, not the raw data source. The wrapper uses the
            // shared ForCache settings, and reads and writes made by later components go through
            // it.
            return new DataSourceCache(storageSettings.ForCache.Settings, coreDataSource);
        }
        /// <summary>
        /// Uses the shared cache settings unchanged. The resulting cache of token wrappers is
        /// handed to AdSyncerFactory inside CreateSyncService.
        /// </summary>
        public ICacheManager<ADSync.TokenWrapper> CreateTokenWrapperCache(StorageSettings storageSettings) => new CacheManagerFactory<ADSync.TokenWrapper>(storageSettings.ForCache.Settings).Create();
        /// <summary>
        /// Uses the shared cache settings. CreateExecutionService and CreateHelpService both accept
        /// a cache of this type, and each call here constructs a new cache manager.
        /// </summary>
        public ICacheManager<SharedWorkflowHeader> CreateSharedWorkflowHeaderCache(StorageSettings storageSettings) => new CacheManagerFactory<SharedWorkflowHeader>(storageSettings.ForCache.Settings).Create();

        /// <summary>
        /// Keeps portal workflow tables under the shared cache settings, including their default
        /// expiration. Its twin below differs only in settings.
        /// </summary>
        public ICacheManager<TableTrinket> CreatePortalWorkflowCache(StorageSettings storageSettings) => new CacheManagerFactory<TableTrinket>(storageSettings.ForCache.Settings).Create();
        /// <summary>
        /// Copies only the distributed-cache flag and the external server address and port from the
        /// shared settings. It fixes the default expiration at TimeSpan(0, 5, 0), which is five
        /// minutes. Any other shared cache setting is not carried over and keeps the CacheSettings
        /// default.
        /// </summary>
        public ICacheManager<TableTrinket> CreatePortalWorkflowUserCache(StorageSettings storageSettings) => new CacheManagerFactory<TableTrinket>(new CacheSettings
        {
            UseOnlyDistributedCache = storageSettings.ForCache.Settings.UseOnlyDistributedCache,
            ExternalServerUrl = storageSettings.ForCache.Settings.ExternalServerUrl,
            ExternalServerPort = storageSettings.ForCache.Settings.ExternalServerPort,
            DefaultCacheExpiration = new TimeSpan(0, 5, 0)
        }).Create();

        /// <summary>
        /// Assembles the license from four helper objects plus the physical server address and
        /// storage path taken from configuration. Many later methods need the resulting
        /// IServerLicense, so it has to be built early in start-up.
        /// </summary>
        public IServerLicense CreateServerLicense(Microsoft.Extensions.Logging.ILogger logger, IServerConfiguration serverConfiguration)
        {
            // The migration helper and the certificate reader both get the Microsoft logger, so
            // their messages go to the logger that CreateLogger returned.
            var licenseFileMigration = new Licensing.LicenseFileMigration(logger);
            // A new FileManager is created here. CreateApplicationPackageFileService makes its
            // own, so the two are separate instances.
            var fileManager = new FileManager();
            var licenseCertificateFileReader = new LicenseCertificateFileReader(logger);
            var licenseUsageValidator = new LicenseUsageValidator();
            // The physical address and storage path are read from configuration only now. Changing
            // them on the configuration object later does not affect this license object.
            return new ServerLicense(serverConfiguration.PhysicalServerAddress, serverConfiguration.FlowServerStoragePath, licenseFileMigration, fileManager, licenseCertificateFileReader, licenseUsageValidator);
        }
        /// <summary>
        /// Takes the license as its only input. CreateMonitoringService is the method here that
        /// consumes the resulting session entries.
        /// </summary>
        public IConcurrentSessionEntries CreateConcurrentSessions(IServerLicense serverLicense) => new ConcurrentSessionEntries(serverLicense);

        /// <summary>
        /// Keyed by Guid, and it only needs the server object source, so it can be created as soon
        /// as the data source exists.
        /// </summary>
        public IWorkflowSubscriptionServer<Guid> CreateWorkflowSubscriptionServer(IFlowServerObjectSource flowServerObjectSource) => new ApiImplementation.WorkflowSubscriptionServer(flowServerObjectSource);
        /// <summary>
        /// Combines the logger, the connector source and an HTTP message handler into the token
        /// exchange service.
        /// </summary>
        public IExternalTokenExchangeService CreateTokenExchangeService(INcLogger ncLogger, IConnectorSource connectorSource)
        {
            // Each call constructs its own HttpClientHandler, so two token exchange services do
            // not share a handler.
            return new ExternalTokenExchangeService(ncLogger, connectorSource, new HttpClientHandler());
        }
        /// <summary>
        /// Needs an IUserService, so the chain of portal tabs, application package service, license
        /// service and user service must be built first. It constructs its own
        /// EnvironmentInfoService, separate from the one that CreateEnvironmentConfigurationServer
        /// makes.
        /// </summary>
        public IApplicationMetaDataService CreateApplicationMetaDataService(IUserSource userSource, IFlowServerObjectSource flowServerObjectSource, IEnvironmentConfigurationSource environmentConfigurationSource, IUserService userService) => new ApplicationMetaDataService(userSource, flowServerObjectSource, environmentConfigurationSource, new EnvironmentInfoService(), userService);
        /// <summary>
        /// Needs the server object version service, which itself needs the application metadata
        /// service. Those two must therefore be created before this admin server.
        /// </summary>
        public IMenuConfigurationAdminServer<ServerSitting> CreateMenuConfigurationAdminServer(IMenuConfigurationSource menuConfigurationSource, IWorkflowSource workflowSource, IServerObjectVersionService serverObjectVersionService, ISystemEventService systemEventService) => new ApiImplementation.MenuConfigurationAdminServer(menuConfigurationSource, workflowSource, serverObjectVersionService, systemEventService);
        /// <summary>
        /// Depends only on the environment configuration source. CreateBrandingService builds a
        /// separate branding service from the same source.
        /// </summary>
        public IBrandingServer<ServerSitting> CreateBrandingServer(IEnvironmentConfigurationSource environmentConfigurationSource) => new ApiImplementation.BrandingServer(environmentConfigurationSource);

        /// <summary>
        /// Reads three configuration values now and passes them with the logger. The
        /// PineCodeService is returned as its concrete type rather than behind an interface.
        /// </summary>
        public PineCodeService CreatePineCodeService(Microsoft.Extensions.Logging.ILogger logger, IServerConfiguration serverConfiguration)
        {
            // The home address, the public server address and the explicit exception setting are
            // passed in that order after being read from configuration.
            return new PineCodeService(serverConfiguration.FlowHomeAddress, serverConfiguration.PublicServerAddress, serverConfiguration.ExplicitPinCodeException, logger);
        }
        /// <summary>
        /// The portal address is used twice: passed directly, and given to the new PortalCaller
        /// that the tabs service receives.
        /// </summary>
        public ApplicationPackage.IApplicationPackagePortalTabsService CreateApplicationPackagePortalTabsService(IWorkflowSource workflowSource, IFlowServerObjectSource flowServerObjectSource, IServerConfiguration serverConfiguration) => new ApplicationPackage.ApplicationPackagePortalTabsService(workflowSource, flowServerObjectSource, serverConfiguration.FlowPortalAddress, new PortalCaller(serverConfiguration.FlowPortalAddress));
        /// <summary>
        /// Requires the portal tabs service from the method above. This is the second step in the
        /// chain that leads to the user service.
        /// </summary>
        public ApplicationPackage.IApplicationPackageService CreateApplicationPackageService(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, ApplicationPackage.IApplicationPackagePortalTabsService applicationPackagePortalTabsService) => new ApplicationPackage.ApplicationPackageService(applicationPackageSource, flowServerObjectSource, applicationPackagePortalTabsService);
        /// <summary>
        /// Joins the application package service with the server license. The user service and
        /// several servers depend on the result.
        /// </summary>
        public IServerLicenseService CreateServerLicenseService(ApplicationPackage.IApplicationPackageService applicationPackageService, IServerLicense serverLicense) => new SharedServices.ServerLicenseService(applicationPackageService, serverLicense);
        /// <summary>
        /// Last step of the chain that starts at the portal tabs service. Many later methods take
        /// IUserService, so it has to exist before them.
        /// </summary>
        public IUserService CreateUserService(IUserSource userSource, IApplicationPackageSource applicationPackageSource, IServerLicenseService serverLicenseService) => new SharedServices.UserService(userSource, applicationPackageSource, serverLicenseService);
        /// <summary>
        /// Two layers: the inner supplier reads from the workflow source, and the outer one keeps
        /// results in a new in-memory cache of task collections. NoneStatics.CreatePackingContext
        /// is passed as a delegate and not called here, so the inner supplier decides when a
        /// packing context is made.
        /// </summary>
        public IConnectorTaskSupplier CreateConnectorTaskSupplier(IWorkflowSource workflowSource, NoneStatics noneStatics) => new CachingConnectorTaskSupplier(new ConnectorTaskSupplier(workflowSource, noneStatics.CreatePackingContext), CreateInMemoryCache<ConnectorTaskCollection>());

        /// <summary>
        /// Gets its own in-memory cache that is not shared with the supplier above.
        /// CreateConnectorTaskService and CreateBasicAdminServer both take this cache type.
        /// </summary>
        public Services.IFlowConnectorTaskCache FlowConnectorTaskCache() => new SharedServices.FlowConnectorTaskCache(CreateInMemoryCache<Connector.IFlowConnectorTask>());

        /// <summary>
        /// The parameters arrive as process source then treasure storage, but the constructor takes
        /// them in the opposite order.
        /// </summary>
        public NoneStatics CreateNoneStatics(IProcessSource processSource, IPersistentStorage treasureStorage) => new NoneStatics(treasureStorage, processSource);
        /// <summary>
        /// Returns a new server document provider, which the connector info provider below needs.
        /// </summary>
        public IConnectorDocumentProvider CreateDocumentProvider() => new ServerDocumentProvider();
        /// <summary>
        /// Wraps the document provider. CreateBasicAdminService, CreateConnectorTaskService,
        /// CreateWorkflowAdminServer and CreateInstallationConnectorInfoService all take the
        /// resulting IXmlConnectorInfoProvider.
        /// </summary>
        public IXmlConnectorInfoProvider CreateConnectorInfoProvider(IConnectorDocumentProvider documentProvider) => new XmlConnectorInfoProvider(documentProvider);
        /// <summary>
        /// Built from user and application package sources only. The workflow service, the license
        /// validator and the monitoring server take it later.
        /// </summary>
        public IRoleTreeService CreateRoleTreeService(IUserSource userSource, IApplicationPackageSource applicationPackageSource) => new RoleTreeService(userSource, applicationPackageSource);
        /// <summary>
        /// Needs the user service, so it is created after CreateUserService.
        /// </summary>
        public IMenuItemService CreateMenuItemService(IUserService userService) => new MenuItemService(userService);
        /// <summary>
        /// Takes the same environment configuration source as CreateBrandingServer.
        /// </summary>
        public IBrandingService CreateBrandingService(IEnvironmentConfigurationSource environmentConfigurationSource) => new BrandingService(environmentConfigurationSource);
        /// <summary>
        /// Pairs the menu configuration source with the user service. The workflow service and the
        /// workflow admin server take the result.
        /// </summary>
        public IMenuConfigurationService CreateMenuConfigurationService(IMenuConfigurationSource menuConfigurationSource, IUserService userService) => new MenuConfigurationService(menuConfigurationSource, userService);
        /// <summary>
        /// Requires the application metadata service, which in turn needs the user service. That
        /// places this method well after the user service chain.
        /// </summary>
        public IServerObjectVersionService CreateServerObjectVersionService(INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource, IApplicationMetaDataService applicationMetaDataService) => new ServerObjectVersionService(ncLogger, flowServerObjectSource, applicationMetaDataService);
        /// <summary>
        /// The provider gets a new AuthenticationDefinitionParser on each call, together with the
        /// connector source.
        /// </summary>
        public IConnectorAuthenticationDefinitionProvider CreateAuthDefinitionProvider(IConnectorSource connectorSource) => new ConnectorAuthenticationDefinitionProvider(connectorSource, new AuthenticationDefinitionParser());
        /// <summary>
        /// Only the installation name is taken from configuration. The system event service then
        /// uses it along with the NcLogger.
        /// </summary>
        public ISystemEventService CreateSystemEventService(INcLogger ncLogger, IServerConfiguration serverConfiguration) => new SystemEventService(ncLogger, serverConfiguration.InstallationName);

        /// <summary>
        /// Needs the system event service, the user service and the suitcase storage manager. Push
        /// notifications are built from the session service, so this comes before
        /// CreatePushNotificationService.
        /// </summary>
        public ISessionService CreateSessionService(ISessionSource sessionSource, IHelpRequestSource helpRequestSource, ISystemEventService systemEventService, IUserService userService, SuitcaseStorageManager suitcaseStorageManager) => new SessionService(sessionSource, helpRequestSource, systemEventService, userService, suitcaseStorageManager);

        /// <summary>
        /// Passes all thirteen dependencies to the constructor in exactly the order received.
        /// CreateRuntimeServer gets its packing kit from NoneStatics.PackingKit, which can also be
        /// passed here as packingKit.
        /// </summary>
        public IWorkflowService CreateWorkflowService(IWorkflowSource workflowSource,
                                            IFlowServerObjectSource flowServerObjectSource,
                                            IMenuConfigurationSource menuConfigurationSource,
                                            IConnectorSource connectorSource,
                                            IPackingKit packingKit,
                                            ElbeRix.Framework.Serialization.ISerializer serializer,
                                            IRoleTreeService roleTreeService,
                                            IUserService userService,
                                            IMenuItemService menuItemService,
                                            IBrandingService brandingService,
                                            IMenuConfigurationService menuConfigurationService,
                                            IServerObjectVersionService serverObjectVersionService,
                                            IConnectorAuthenticationDefinitionProvider connectorAuthDefinitionProvider)
            => new WorkflowService(workflowSource,
                                            flowServerObjectSource,
                                            menuConfigurationSource,
                                            connectorSource,
                                            packingKit,
                                            serializer,
                                            roleTreeService,
                                            userService,
                                            menuItemService,
                                            brandingService,
                                            menuConfigurationService,
                                            serverObjectVersionService,
                                            connectorAuthDefinitionProvider);
        /// <summary>
        /// Needs the workflow service and the server license service, so it comes after both. The
        /// physical server address is read from configuration and passed just before the license,
        /// the same value that CreateServerLicense used.
        /// </summary>
        public ILicenseValidator CreateLicenseValidator(IUserSource userSource, ITaskCounterSource taskCounterSource, IRoleTreeService roleTreeService, IWorkflowService workflowService, IServerLicenseService serverLicenseService, IServerLicense serverLicense, IServerConfiguration serverConfiguration) => new Licensing.LicenseValidator(userSource, taskCounterSource, roleTreeService, workflowService, serverLicenseService, serverConfiguration.PhysicalServerAddress, serverLicense);
        /// <summary>
        /// Passes its fifteen arguments in the order received. Because it needs the license
        /// validator and the event registrar, both must already exist when the basic admin service
        /// is built.
        /// </summary>
        public IBasicAdminService CreateBasicAdminService(INcLogger ncLogger, IUserSource userSource, ISessionSource sessionSource, IConnectorSource connectorSource, IExternalProviderSource externalProviderSource, IFlowServerObjectSource flowServerObjectSource, IApplicationPackageSource applicationPackageSource, IXmlConnectorInfoProvider xmlConnectorInfoProvider, IEventRegistrerService eventRegistrerService, ISystemEventService systemEventService, ApplicationPackage.IApplicationPackageService applicationPackageService, IServerLicenseService serverLicenseService, ApplicationPackage.IApplicationPackageUserDetailsService applicationPackageUserDetailsService, Licensing.ILicenseValidator licenseValidator, IRoleTreeService roleTreeService)
            => new BasicAdminService(ncLogger, userSource, sessionSource, connectorSource, externalProviderSource, flowServerObjectSource, applicationPackageSource, xmlConnectorInfoProvider, eventRegistrerService, systemEventService, applicationPackageService, serverLicenseService, applicationPackageUserDetailsService, licenseValidator, roleTreeService);
        /// <summary>
        /// Depends only on the application package source. CreateBasicAdminService and
        /// CreateApplicationPackageServer both accept the resulting service.
        /// </summary>
        public ApplicationPackage.IApplicationPackageUserDetailsService CreateApplicationPackageUserDetailsService(IApplicationPackageSource applicationPackageSource) => new ApplicationPackage.ApplicationPackageUserDetailsService(applicationPackageSource);
        /// <summary>
        /// Combines process, server object, monitored application and execution sources. The
        /// process service is then needed by the event registrar and the cleanup service.
        /// </summary>
        public IProcessService CreateProcessService(IProcessSource processSource, IFlowServerObjectSource flowServerObjectSource, IMonitoredApplicationSource monitoredApplicationSource, IExecutionSource executionSource) => new ProcessService(processSource, flowServerObjectSource, monitoredApplicationSource, executionSource);
        /// <summary>
        /// Needs the session service and the license. The execution service and the help service
        /// take the resulting push notification service.
        /// </summary>
        public IPushNotificationService CreatePushNotificationService(ISessionService sessionService, Microsoft.Extensions.Logging.ILogger logger, IServerLicense serverLicense) => new PushNotificationService(sessionService, logger, serverLicense);
        /// <summary>
        /// The constructor's fourth argument is a new NullLoggingService rather than a
        /// caller-supplied logger, so the caller cannot configure logging for the connector task
        /// service. The rest are passed in the order received.
        /// </summary>
        public IConnectorTaskService CreateConnectorTaskService(IConnectorSource connectorSource, IXmlConnectorInfoProvider connectorInfoProvider, IServerLicenseService serverLicenseService, IConnectorTaskSupplier connectorTaskSupplier, Services.IFlowConnectorTaskCache connectorTaskCache, IUserService userService, IPackingKit packingKit) => new ConnectorTaskService(connectorSource,
                                                                                                                                                                                                                             connectorInfoProvider,
                                                                                                                                                                                                                             serverLicenseService,
                                                                                                                                                                                                                             new NullLoggingService(),
                                                                                                                                                                                                                             connectorTaskSupplier,
                                                                                                                                                                                                                             connectorTaskCache,
                                                                                                                                                                                                                             userService,
                                                                                                                                                                                                                             packingKit);
        /// <summary>
        /// Needs the process service and the license, whose InstallationKey is read at this moment
        /// to build the Telemetry object. The license therefore has to exist before the event
        /// registrar.
        /// </summary>
        public IEventRegistrerService CreateEventRegistrerService(IEventSource eventSource, IMonitoredApplicationSource monitoredApplicationSource, ElbeRix.Framework.Serialization.ISerializer serializer, IProcessService processService, IServerLicense serverLicense) => new EventRegistrerService(eventSource, monitoredApplicationSource, serializer, processService, new Telemetry(new TelemetryTracker("00000000-0000-0000-0000-000000000000"), serverLicense.InstallationKey));
        /// <summary>
        /// The constructor takes the arguments in a different order from this parameter list. The
        /// sources for monitored applications, menus, connectors, users and OpenID configuration
        /// come last. Since several arguments are interfaces of unrelated types, the compiler
        /// catches most misplacements, but any edit has to follow the constructor's positions. It
        /// needs both the job runner and the scheduler, so it is built after them.
        /// </summary>
        public IWorkflowAdminServer<ServerSitting> CreateWorkflowAdminServer(NoneStatics noneStatics, IFlowServerObjectSource flowServerObjectSource, IApplicationPackageSource applicationPackageSource, IMonitoredApplicationSource monitoredApplicationSource, IMenuConfigurationSource menuConfigurationSource, IConnectorSource connectorSource, IUserSource userSource, IOpenIdConfigurationSource openIdConfigurationSource, IXmlConnectorInfoProvider connectorInfoProvider, IBasicAdminService basicAdminService, IWorkflowService workflowService, IServerObjectVersionService serverObjectVersionService, IMenuConfigurationService menuConfigurationService, IEventRegistrerService eventRegistrerService, ExecutionService executionService, IApplicationMetaDataService applicationMetaDataService, IConnectorTaskService connectorTaskService, IWorkflowSchedulerService workflowSchedularService, IJobRunner jobRunner, IMenuConfigurationAdminServer<ServerSitting> menuConfigurationAdminServer) => new ApiImplementation.WorkflowAdminServer(noneStatics,
                                                                                                                                                                                                                         flowServerObjectSource,
                                                                                                                                                                                                                         applicationPackageSource,
                                                                                                                                                                                                                         connectorInfoProvider,
                                                                                                                                                                                                                         basicAdminService,
                                                                                                                                                                                                                         workflowService,
                                                                                                                                                                                                                         serverObjectVersionService,
                                                                                                                                                                                                                         menuConfigurationService,
                                                                                                                                                                                                                         eventRegistrerService,
                                                                                                                                                                                                                         executionService,
                                                                                                                                                                                                                         applicationMetaDataService,
                                                                                                                                                                                                                         connectorTaskService,
                                                                                                                                                                                                                         workflowSchedularService,
                                                                                                                                                                                                                         jobRunner,
                                                                                                                                                                                                                         monitoredApplicationSource,
                                                                                                                                                                                                                         menuConfigurationSource,
                                                                                                                                                                                                                         menuConfigurationAdminServer,
                                                                                                                                                                                                                         connectorSource,
                                                                                                                                                                                                                         userSource,
                                                                                                                                                                                                                         openIdConfigurationSource);
        /// <summary>
        /// Links the connector source with the application package service. Execution, workflow
        /// runner, suitcase and runtime services all take the result.
        /// </summary>
        public ApplicationPackage.IApplicationPackageConnectorService CreateApplicationPackageConnectorService(IConnectorSource connectorSource, ApplicationPackage.IApplicationPackageService applicationPackageService) => new ApplicationPackage.ApplicationPackageConnectorService(connectorSource, applicationPackageService);
        /// <summary>
        /// Passes seventeen arguments straight through in the order received. Because it takes the
        /// shared workflow header cache and the global app package cache resolver, the caller must
        /// build those first and can give the same instances to other services.
        /// </summary>
        public ExecutionService CreateExecutionService(Framework.Configuration.IConfigurationManager configurationManager, NoneStatics noneStatics, IExecutionSource executionSource, IHelpRequestSource helpRequestSource, IFlowServerObjectSource flowServerObjectSource, IMonitoredApplicationSource monitoredApplicationSource, ISessionSource sessionSource, IPushNotificationService pushNotificationService, IBasicAdminService basicAdminService, IEventRegistrerService eventRegistrerService, IWorkflowService workflowService, IUserService userService, IProcessService processService, IConnectorTaskService connectorTaskService, ApplicationPackage.IApplicationPackageConnectorService applicationPackageConnectorService, ICacheManager<Communication.DC.SharedWorkflowHeader> sharedWorkflowHeaderCache, GlobalAppPackageCacheResolver globalAppPackageCacheResolver) =>
            new ExecutionService(configurationManager,
                                 noneStatics,
                                 executionSource,
                                 helpRequestSource,
                                 flowServerObjectSource,
                                 monitoredApplicationSource,
                                 sessionSource,
                                 pushNotificationService,
                                 basicAdminService,
                                 eventRegistrerService,
                                 workflowService,
                                 userService,
                                 processService,
                                 connectorTaskService,
                                 applicationPackageConnectorService,
                                 sharedWorkflowHeaderCache,
                                 globalAppPackageCacheResolver);
        /// <summary>
        /// The NcLogger, configuration manager and cache resolver come last, in the same order as
        /// the parameters. The runner needs the execution service, so it follows
        /// CreateExecutionService.
        /// </summary>
        public IWorkflowRunnerService CreateWorkflowRunnerService(NoneStatics noneStatics, IFlowServerObjectSource flowServerObjectSource, IWorkflowService workflowService, IEventRegistrerService eventRegistrerService, ISessionService sessionService, IProcessService processService, ExecutionService executionService, IBasicAdminService basicAdminService, IUserService userService, IConnectorTaskService connectorTaskService, ApplicationPackage.IApplicationPackageConnectorService applicationPackageConnectorService, INcLogger ncLogger, Framework.Configuration.IConfigurationManager configurationManager, GlobalAppPackageCacheResolver globalAppPackageCacheResolver) => new WorkflowRunnerService(noneStatics,
                                                                                                                                  flowServerObjectSource,
                                                                                                                                  workflowService,
                                                                                                                                  eventRegistrerService,
                                                                                                                                  sessionService,
                                                                                                                                  processService,
                                                                                                                                  executionService,
                                                                                                                                  basicAdminService,
                                                                                                                                  userService,
                                                                                                                                  connectorTaskService,
                                                                                                                                  applicationPackageConnectorService,
                                                                                                                                  ncLogger, configurationManager, globalAppPackageCacheResolver);
        /// <summary>
        /// Needs the workflow runner, so it comes after CreateWorkflowRunnerService. The job runner
        /// then takes the scheduler, which fixes that three-step order.
        /// </summary>
        public IWorkflowSchedulerService CreateWorkflowSchedularService(INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource, IEnvironmentConfigurationSource environmentConfigurationSource, IWorkflowRunnerService workflowRunnerService, IWorkflowService workflowService, IUserService userService) => new WorkflowSchedulerService(ncLogger, flowServerObjectSource, environmentConfigurationSource, workflowRunnerService, workflowService, userService);

        /// <summary>
        /// Collects the scheduler, event processor, license updater, usage file generator,
        /// installation info updater, cleanup and upgrade companion services. All of them must
        /// exist before the job runner can be built.
        /// </summary>
        public IJobRunner CreateJobRunner(IExtendedServerDataSource dataSource, Microsoft.Extensions.Logging.ILogger logger, Framework.Configuration.IConfigurationManager configurationManager, IWorkflowSchedulerService workflowSchedulerService, IServerConfiguration serverConfiguration, IEventProcessorService eventProcessorService, ILicenseUpdater licenseUpdater, IUsageFileGenerator usageFileGenerator, Services.InstallationInfo.IServerInstallationInfoUpdater serverInstallationInfoUpdater, ICleanUpService cleanUpService, IUpgradeCompanionService upgradeCompanionService)
        {
            // Adds a new SQLiteCommandWrapper and the physical server address from configuration
            // to the caller's dependencies.
            var jobRunnerCreator = new JobRunnerCreator(logger, serverConfiguration.PhysicalServerAddress, configurationManager, new SQLiteCommandWrapper(), workflowSchedulerService, dataSource, eventProcessorService, licenseUpdater, usageFileGenerator, serverInstallationInfoUpdater, cleanUpService, upgradeCompanionService);
            // The creator object is not kept; only the job runner it hands back reaches the
            // caller.
            return jobRunnerCreator.GetJobRunner();
        }

        /// <summary>
        /// Builds the AD syncer factory here, then passes it with the job runner, clock and license
        /// validator to the sync service. All of those must therefore exist first.
        /// </summary>
        public ISyncService CreateSyncService(IUserSource userSource, IAdSyncSource adSyncSource, ICacheManager<ADSync.TokenWrapper> tokenWrapperCache, Microsoft.Extensions.Logging.ILogger logger, IJobRunner jobRunner, ITimeProvider timeProvider, ILicenseValidator licenseValidator, IServerConfiguration serverConfiguration) {
            // The extra Azure AD sync keys come from configuration. The token wrapper cache from
            // CreateTokenWrapperCache is handed on, and a new DirectorySearcherWrapper is created
            // for each call.
            var adSyncerFactory = new AdSyncerFactory(serverConfiguration.AdditionalAzureAdSyncKeys, adSyncSource, tokenWrapperCache, new DirectorySearcherWrapper());

            // The adSyncSource goes both into the syncer factory above and directly into the sync
            // service.
            return new SyncService(userSource, adSyncSource, adSyncerFactory, logger, jobRunner, timeProvider, licenseValidator);
        }
        /// <summary>
        /// Folder handling for application packages needs only the server object source and the
        /// package source.
        /// </summary>
        public ApplicationPackage.IApplicationPackageFolderService CreateApplicationPackageFolderService(IFlowServerObjectSource flowServerObjectSource, IApplicationPackageSource applicationPackageSource) => new ApplicationPackage.ApplicationPackageFolderService(flowServerObjectSource, applicationPackageSource);
        /// <summary>
        /// Needs the version service and the user service, so it comes after
        /// CreateServerObjectVersionService.
        /// </summary>
        public ApplicationPackage.IApplicationPackageWorkflowService CreateApplicationPackageWorkflowService(INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource, IServerObjectVersionService serverObjectVersionService, IUserService userService) => new ApplicationPackage.ApplicationPackageWorkflowService(ncLogger, flowServerObjectSource, serverObjectVersionService, userService);
        /// <summary>
        /// Takes no dependencies and can be created at any point.
        /// </summary>
        public ApplicationPackage.IApplicationPackageImportService CreateApplicationPackageImportService() => new ApplicationPackage.ApplicationPackageImportService();
        /// <summary>
        /// Each call builds the encryption service around a new StringEncrypterAndHasher.
        /// </summary>
        public ApplicationPackage.IApplicationPackageEncryptionService CreateApplicationPackageEncryptionService() => new ApplicationPackage.ApplicationPackageEncryptionService(new StringEncrypterAndHasher());
        /// <summary>
        /// Depends only on the menu configuration source.
        /// </summary>
        public ApplicationPackage.IApplicationPackageMenuService CreateApplicationPackageMenuService(IMenuConfigurationSource menuConfigurationSource) => new ApplicationPackage.ApplicationPackageMenuService(menuConfigurationSource);

        /// <summary>
        /// Creates its own FileManager, separate from the one inside CreateServerLicense. It needs
        /// the workflow service and the configuration manager.
        /// </summary>
        public ApplicationPackage.IApplicationPackageFileService CreateApplicationPackageFileService(IWorkflowService workflowService, IFlowServerObjectSource flowServerObjectSource, IWorkflowSource workflowSource, Framework.Configuration.IConfigurationManager configurationManager) => new ApplicationPackage.ApplicationPackageFileService(new FileManager(), workflowService, flowServerObjectSource, workflowSource, configurationManager);

        /// <summary>
        /// Thirteen arguments, ten of them application package services built by the methods above.
        /// All are passed in the order received to the API server.
        /// </summary>
        public IApplicationPackageServer<ServerSitting> CreateApplicationPackageServer(ApplicationPackage.IApplicationPackageFolderService applicationPackageFolderService,
                                                                                       ApplicationPackage.IApplicationPackageEncryptionService applicationPackageEncryptionService,
                                                                                       ApplicationPackage.IApplicationPackageFileService applicationPackageFileService,
                                                                                       ApplicationPackage.IApplicationPackagePortalTabsService applicationPackagePortalTabsService,
                                                                                       ApplicationPackage.IApplicationPackageMenuService applicationPackageMenuService,
                                                                                       ApplicationPackage.IApplicationPackageWorkflowService applicationPackageWorkflowService,
                                                                                       ApplicationPackage.IApplicationPackageConnectorService applicationPackageConnectorService,
                                                                                       ApplicationPackage.IApplicationPackageService applicationPackageService,
                                                                                       ApplicationPackage.IApplicationPackageUserDetailsService applicationPackageUserDetailsService,
                                                                                       ApplicationPackage.IApplicationPackageImportService applicationPackageImportService,
                                                                                       IApplicationPackageSource applicationPackageSource,
                                                                                       IMenuConfigurationSource menuConfigurationSource,
                                                                                       IFlowServerObjectSource flowServerObjectSource) => new ApiImplementation.ApplicationPackageServer(applicationPackageFolderService,
                                                                                                                                                                                                          applicationPackageEncryptionService,
                                                                                                                                                                                                          applicationPackageFileService,
                                                                                                                                                                                                          applicationPackagePortalTabsService,
                                                                                                                                                                                                          applicationPackageMenuService,
                                                                                                                                                                                                          applicationPackageWorkflowService,
                                                                                                                                                                                                          applicationPackageConnectorService,
                                                                                                                                                                                                          applicationPackageService,
                                                                                                                                                                                                          applicationPackageUserDetailsService,
                                                                                                                                                                                                          applicationPackageImportService,
                                                                                                                                                                                                          applicationPackageSource,
                                                                                                                                                                                                          menuConfigurationSource,
                                                                                                                                                                                                          flowServerObjectSource);

        /// <summary>
        /// The lockout settings are read from configuration through a wrapper created here. The
        /// returned referee should be the same one given to CreateLockoutAuthenticationServer and
        /// CreateBasicAdminServer.
        /// </summary>
        public ILockoutReferee CreateLockoutRefree(IUserSource userSource, IServerConfiguration serverConfiguration) => new DataSourceBasedLockoutReferee(new ServerConfigBasedLockoutSettings(serverConfiguration), userSource);

        /// <summary>
        /// Takes the shared workflow header cache and the push notification service.
        /// CreateRuntimeServer and CreateBasicAdminServer receive the concrete HelpService it
        /// returns.
        /// </summary>
        public HelpService CreateHelpService(NoneStatics noneStatics, IHelpRequestSource helpRequestSource, IFlowServerObjectSource flowServerObjectSource, ISessionSource sessionSource, IWorkflowService workflowService, IEventRegistrerService eventRegistrerService, IPushNotificationService pushNotificationService, ICacheManager<SharedWorkflowHeader> sharedWorkflowHeaderCache) => new HelpService(noneStatics, helpRequestSource, flowServerObjectSource, sessionSource, workflowService, eventRegistrerService, pushNotificationService, sharedWorkflowHeaderCache);
        /// <summary>
        /// Wraps the OpenID configuration source. The authentication server and the basic admin
        /// server take the result.
        /// </summary>
        public IOpenIdConfigurationService CreateOpenIdConfigurationService(IOpenIdConfigurationSource openIdConfigurationSource) => new OpenIdConfigurationService(openIdConfigurationSource);
        /// <summary>
        /// Needs the session, system event and event registrar services, so it comes after all
        /// three.
        /// </summary>
        public IDeviceManagementService CreateDeviceManagementService(IDeviceSource deviceSource, ISessionService sessionService, ISystemEventService systemEventService, IEventRegistrerService eventRegistrerService) => new DeviceManagementService(deviceSource, sessionService, systemEventService, eventRegistrerService);

        /// <summary>
        /// Combines the license validator with the license. CreateAuthenticationServer consumes the
        /// result.
        /// </summary>
        public IClientTypeLicenseValidationService CreateClientTypeLicenseValidationService(Licensing.ILicenseValidator licenseValidator, IServerLicense serverLicense) => new ClientTypeLicenseValidationService(licenseValidator, serverLicense);

        /// <summary>
        /// The key provider gets only the installation name from configuration.
        /// </summary>
        public IRsaKeyProvider CreateRsaKeyProvider(IServerConfiguration serverConfiguration) => new RsaKeyProvider(serverConfiguration.InstallationName);

        /// <summary>
        /// Needs the basic admin service and the connector task service. CreateAuthenticateService
        /// takes the result.
        /// </summary>
        public ITestConnectorCredentialsService CreateTestConnectorCredentialsService(IConnectorSource connectorSource, IBasicAdminService basicAdminService, IConnectorTaskService connectorTaskService) => new TestConnectorCredentialsService(connectorSource, basicAdminService, connectorTaskService);

        /// <summary>
        /// Reads the sitting timestamp update interval and the inactivity timeout from
        /// configuration, in that order, when the service is built.
        /// </summary>
        public ISessionTimeoutService CreateSessionTimeoutService(IServerConfiguration serverConfiguration) => new SessionTimeoutService(serverConfiguration.SittingTimestampUpdateInterval, serverConfiguration.SittingInactivityTimeOut);

        /// <summary>
        /// The adSyncSource, OpenID source, sync service and user service go only into a new
        /// TokenEndpointFactory, not into AuthenticateService itself. The SSO common secret is read
        /// from configuration at construction.
        /// </summary>
        public IAuthenticateService CreateAuthenticateService(IAdSyncSource adSyncSource, ISessionSource sessionSource, IUserSource userSource, IConnectorSource connectorSource, IOpenIdConfigurationSource openIdConfigurationSource, ISyncService syncService, IUserService userService, ITestConnectorCredentialsService connectorCredentialsService, ISessionTimeoutService sessionTimeoutService, IServerConfiguration serverConfiguration) => new AuthenticateService(sessionSource, userSource, connectorSource, new TokenEndpointFactory(adSyncSource, openIdConfigurationSource, syncService, userService), connectorCredentialsService, sessionTimeoutService, serverConfiguration.SSOCommonSecret);

        /// <summary>
        /// Passes its thirteen dependencies in the order received. The result is the innermost
        /// authentication server that the lockout decorators wrap.
        /// </summary>
        public IAuthenticationServer CreateAuthenticationServer(IServerConfiguration serverConfiguration, IEnvironmentConfigurationSource environmentConfigurationSource, IAdSyncSource adSyncSource, IOpenIdConfigurationSource openIdConfigurationSource, IBasicAdminService basicAdminService, IUserService userService, ISessionService sessionService, IDeviceManagementService deviceManagementService, IAuthenticateService authenticationService, ISystemEventService systemEventService, IOpenIdConfigurationService openIdConfigurationService, IClientTypeLicenseValidationService clientTypeLicenseValidationService, IRsaKeyProvider rsaKeyProvider) => new AuthenticationServer(serverConfiguration, environmentConfigurationSource, adSyncSource, openIdConfigurationSource, basicAdminService, userService, sessionService, deviceManagementService, authenticationService, systemEventService, openIdConfigurationService, clientTypeLicenseValidationService, rsaKeyProvider);

        /// <summary>
        /// First decorator layer: calls pass through the lockout referee before reaching the inner
        /// server. Its return type is the decorator base, so the logging layer below can wrap it.
        /// </summary>
        public AuthenticationServerDecorator CreateLockoutAuthenticationServer(IAuthenticationServer inner, ILockoutReferee referee) => new LockoutAuthenticationServer(inner, referee);

        /// <summary>
        /// Second layer, wrapping the lockout decorator with system event logging. The full chain
        /// is the plain authentication server inside lockout inside logging, built in that order.
        /// </summary>
        public AuthenticationServerDecorator CreateLoggingLockoutAuthenticationServer(ISystemEventService systemEventService, AuthenticationServerDecorator lockoutAuthenticationServer) => new ApiImplementation.Lockout.LoggingLockoutAuthenticationServer(systemEventService, lockoutAuthenticationServer);

        /// <summary>
        /// Passes thirteen arguments straight through in the order received. The SuitcaseService is
        /// returned as its concrete type, which CreateRuntimeServer requires.
        /// </summary>
        public SuitcaseService CreateSuitcaseService(IConfigurationManager configurationManager, IFlowServerObjectSource flowServerObjectSource, IWorkflowSource workflowSource, IPackingKit packingKit, SuitcaseStorageManager suitcaseStorageManager, IWorkflowService workflowService, IConnectorTaskService connectorTaskService, ApplicationPackage.IApplicationPackageConnectorService applicationPackageConnectorService, IBasicAdminService basicAdminService, IUserService userService, IEventRegistrerService eventRegistrerService, IConnectorAuthenticationDefinitionProvider connectorAuthDefinitionProvider, GlobalAppPackageCacheResolver globalAppPackageCacheResolver) => new SuitcaseService(configurationManager,
                                                                                                                                                                                                                                                                                                                        flowServerObjectSource,
                                                                                                                                                                                                                                                                                                                        workflowSource,
                                                                                                                                                                                                                                                                                                                        packingKit,
                                                                                                                                                                                                                                                                                                                        suitcaseStorageManager,
                                                                                                                                                                                                                                                                                                                        workflowService,
                                                                                                                                                                                                                                                                                                                        connectorTaskService,
                                                                                                                                                                                                                                                                                                                        applicationPackageConnectorService,
                                                                                                                                                                                                                                                                                                                        basicAdminService,
                                                                                                                                                                                                                                                                                                                        userService,
                                                                                                                                                                                                                                                                                                                        eventRegistrerService,
                                                                                                                                                                                                                                                                                                                        connectorAuthDefinitionProvider,
                                                                                                                                                                                                                                                                                                                        globalAppPackageCacheResolver);

        /// <summary>
        /// Passes arguments in the order received, except that the referee and the user source are
        /// combined into a new LockoutKeyHolder in eighth position. Neither is passed to
        /// BasicAdminServer on its own.
        /// </summary>
        public IBasicAdminServer<ServerSitting> CreateBasicAdminServer(IServerConfiguration serverConfiguration, IBasicAdminService basicAdminService, IEventRegistrerService eventRegistrerService, HelpService helpService, IOpenIdConfigurationService openIdConfigurationService, IUserService userService, IDeviceManagementService deviceManagementService, ILockoutReferee referee, IUserSource userSource, Services.IFlowConnectorTaskCache connectorTaskCache, ISyncService syncService) => new BasicAdminServer(serverConfiguration,
                                                                                                                                                                                                                                                                                          basicAdminService,
                                                                                                                                                                                                                                                                                          eventRegistrerService,
                                                                                                                                                                                                                                                                                          helpService,
                                                                                                                                                                                                                                                                                          openIdConfigurationService,
                                                                                                                                                                                                                                                                                          userService,
                                                                                                                                                                                                                                                                                          deviceManagementService,
                                                                                                                                                                                                                                                                                          new LockoutKeyHolder(referee, userSource),
                                                                                                                                                                                                                                                                                          connectorTaskCache,
                                                                                                                                                                                                                                                                                          syncService);

        /// <summary>
        /// The constructor takes the arguments in a different order from this parameter list. It
        /// also adds a new NullLoggingService and reads the packing kit from noneStatics.PackingKit
        /// instead of taking a separate parameter. Task counter and session sources move towards
        /// the end, so edits must follow the constructor's positions.
        /// </summary>
        public IRuntimeServer<ServerSitting> CreateRuntimeServer(IServerConfiguration serverConfiguration,
                                                                 NoneStatics noneStatics,
                                                                 ITaskCounterSource taskCounterSource,
                                                                 ISessionSource sessionSource,
                                                                 IUserSource userSource,
                                                                 IFlowServerObjectSource flowServerObjectSource,
                                                                 IEventRegistrerService eventRegistrerService,
                                                                 IUserService userService,
                                                                 ApplicationPackage.IApplicationPackageConnectorService applicationPackageConnectorService,
                                                                 IBasicAdminService basicAdminService,
                                                                 IConnectorTaskService connectorTaskService,
                                                                 ExecutionService executionService,
                                                                 IProcessService processService,
                                                                 IWorkflowService workflowService,
                                                                 SuitcaseService suitcaseService,
                                                                 HelpService helpService,
                                                                 SuitcaseStorageManager suitcaseStorageManager,
                                                                 GlobalAppPackageCacheResolver globalAppPackageCacheResolver,
                                                                 IConfigurationManager configurationManager,
                                                                 IUpgradeCompanionService upgradeCompanionService) => new RuntimeServer(serverConfiguration,
                                                                                                                                                 noneStatics,
                                                                                                                                                 eventRegistrerService,
                                                                                                                                                 userService,
                                                                                                                                                 applicationPackageConnectorService,
                                                                                                                                                 basicAdminService,
                                                                                                                                                 connectorTaskService,
                                                                                                                                                 executionService,
                                                                                                                                                 processService,
                                                                                                                                                 workflowService,
                                                                                                                                                 suitcaseService,
                                                                                                                                                 helpService,
                                                                                                                                                 new NullLoggingService(),
                                                                                                                                                 flowServerObjectSource,
                                                                                                                                                 noneStatics.PackingKit,
                                                                                                                                                 sessionSource,
                                                                                                                                                 userSource,
                                                                                                                                                 suitcaseStorageManager,
                                                                                                                                                 taskCounterSource,
                                                                                                                                                 globalAppPackageCacheResolver,
                                                                                                                                                 configurationManager,
                                                                                                                                                 upgradeCompanionService);

        /// <summary>
        /// A new EnvironmentInfoService is inserted as the fourth constructor argument, separate
        /// from the one inside CreateApplicationMetaDataService. The usage file generator must
        /// exist before this server.
        /// </summary>
        public IEnvironmentConfigurationServer<ServerSitting> CreateEnvironmentConfigurationServer(INcLogger ncLogger, IServerConfiguration serverConfiguration, Licensing.ILicenseValidator licenseValidator, IServerLicense serverLicense, Microsoft.Extensions.Logging.ILogger logger, IEnvironmentConfigurationSource environmentConfigurationSource, IUsageFileGenerator usageFileGenerator) => new EnvironmentConfigurationServer(ncLogger, serverConfiguration, licenseValidator, new EnvironmentInfoService(), serverLicense, logger, environmentConfigurationSource, usageFileGenerator);

        /// <summary>
        /// Needs the basic admin server, the concurrent session entries and the packing kit. It is
        /// one of the last objects that can be built.
        /// </summary>
        public IMonitoringServer<ServerSitting> CreateMonitoringService(IProcessService processService, IRoleTreeService roleTreeService, ExecutionService executionService, IBrandingService brandingService, IUserService userService, IConcurrentSessionEntries concurrentSessionEntries, IExecutionSource executionSource, IFlowServerObjectSource flowServerObjectSource, IEnvironmentConfigurationSource environmentConfigurationSource, IMonitoredApplicationSource monitoredApplicationSource, IPackingKit packingKit, IBasicAdminServer<ServerSitting> basicAdminServer) => new ApiImplementation.MonitoringServer(processService, roleTreeService, executionService, brandingService, userService, concurrentSessionEntries, executionSource, flowServerObjectSource, environmentConfigurationSource, monitoredApplicationSource, packingKit, basicAdminServer);

        /// <summary>
        /// The client for the remote customer installation uses the home address from
        /// configuration. The components and server installation info updaters both take it.
        /// </summary>
        public Elberix.FlowHome.Flow.Contract.Communication.Interfaces.ICustomerInstallation CreateFlowHomeRemoteCustomerInstallation(Microsoft.Extensions.Logging.ILogger logger, IServerConfiguration serverConfiguration) => new FlowHomeRemoteCustomerInstallation(serverConfiguration.FlowHomeAddress, logger);
        /// <summary>
        /// The caller receives only the API server; the updater it wraps is built here and not
        /// returned separately.
        /// </summary>
        public IComponentInstallationInfoServer CreateComponentInstallationInfoServer(Elberix.FlowHome.Flow.Contract.Communication.Interfaces.ICustomerInstallation customerInstallation, IServerLicense serverLicense, Microsoft.Extensions.Logging.ILogger logger) => new ApiImplementation.ComponentInstallationInfoServer(new SharedServices.InstallationInfo.ComponentsInstallationInfoUpdater(customerInstallation, serverLicense, logger));

        /// <summary>
        /// Needs the license validator and the license. Both the license updater and the job runner
        /// take the generator, so it comes before them.
        /// </summary>
        public IUsageFileGenerator CreateUsageFileGenerator(Licensing.ILicenseValidator licenseValidator, IServerLicense serverLicense, Microsoft.Extensions.Logging.ILogger logger)
        {
            // The validator, license and logger are passed in the order received.
            return new UsageFileGenerator(licenseValidator, serverLicense, logger);
        }
        /// <summary>
        /// Reads the home and physical addresses from configuration. The version passed is the one
        /// AssemblyUtil reports for the assembly that contains MotherShip.
        /// </summary>
        public ILicenseUpdater CreateLicenseUpdater(IUsageFileGenerator usageFileGenerator, Licensing.ILicenseValidator licenseValidator, IServerLicense serverLicense, Microsoft.Extensions.Logging.ILogger logger, IServerConfiguration serverConfiguration) => new LicenseUpdater(usageFileGenerator, licenseValidator, serverLicense, serverConfiguration.FlowHomeAddress, serverConfiguration.PhysicalServerAddress, AssemblyUtil.GetAssemblyVersion(typeof(MotherShip)), logger);
        /// <summary>
        /// Needs the basic admin service. The server installation info updater below takes the
        /// result.
        /// </summary>
        public SharedServices.InstallationInfo.IInstallationConnectorInfoService CreateInstallationConnectorInfoService(IConnectorSource connectorSource, IXmlConnectorInfoProvider connectorInfoProvider, IBasicAdminService basicAdminService) => new SharedServices.InstallationInfo.InstallationConnectorInfoService(connectorSource, connectorInfoProvider, basicAdminService);
        /// <summary>
        /// Combines the public address from configuration, MachineInfo.AzureId and the same
        /// assembly version as the license updater. The job runner takes the resulting updater.
        /// </summary>
        public Services.InstallationInfo.IServerInstallationInfoUpdater CreateServerInstallationInfoUpdater(Elberix.FlowHome.Flow.Contract.Communication.Interfaces.ICustomerInstallation customerInstallation, IServerLicense serverLicense, Microsoft.Extensions.Logging.ILogger logger, SharedServices.InstallationInfo.IInstallationConnectorInfoService installationConnectorInfoService, IServerConfiguration serverConfiguration) => new SharedServices.InstallationInfo.ServerInstallationInfoUpdater(customerInstallation, serverConfiguration.PublicServerAddress, MachineInfo.AzureId, serverLicense, AssemblyUtil.GetAssemblyVersion(typeof(MotherShip)), logger, installationConnectorInfoService);

        /// <summary>
        /// Needs the workflow runner. The job runner takes the event processor, so it comes after
        /// CreateWorkflowRunnerService and before CreateJobRunner.
        /// </summary>
        public IEventProcessorService CreateEventProcessorService(IUserSource userSource, IEventSource eventSource, Framework.Serialization.ISerializer serializer, IWorkflowRunnerService workflowRunnerService) => new EventProcessorService(userSource, eventSource, serializer, workflowRunnerService);

        /// <summary>
        /// Takes the treasure storage together with the process, event and session sources. The job
        /// runner needs the cleanup service, so it comes before CreateJobRunner.
        /// </summary>
        public ICleanUpService CreateCleanUpService(IProcessSource processSource, IEventSource eventSource, ISessionSource sessionSource, IProcessService processService, IPersistentStorage treasureStorage, Framework.Configuration.IConfigurationManager configurationManager) => new CleanUpService(processSource, eventSource, sessionSource, processService, treasureStorage, configurationManager);

        /// <summary>
        /// Needs the workflow admin server, which itself needs the job runner. This portal service
        /// therefore comes near the end of start-up.
        /// </summary>
        public IPortalExecutionService CreatePortalExecutionService(NoneStatics noneStatics,
                                                                    ISessionService sessionService,
                                                                    IWorkflowRunnerService workflowRunnerService,
                                                                    IWorkflowService workflowService,
                                                                    IWorkflowAdminServer<ServerSitting> workflowAdminServer) => new PortalExecutionService(noneStatics, sessionService, workflowRunnerService, workflowService, workflowAdminServer);

        /// <summary>
        /// Needs only the basic admin service and the user service.
        /// </summary>
        public IPortalConnectorService CreatePortalConnectorService(IBasicAdminService basicAdminService, IUserService userService) => new PortalConnectorService(basicAdminService, userService);

        /// <summary>
        /// Takes two caches of the same TableTrinket type: the workflow cache first, then the
        /// five-minute user cache. A swap would still compile, so callers must keep this order.
        /// </summary>
        public IPortalDataSourceService CreatePortalDataSourceService(NoneStatics noneStatics,
                                                                      IWorkflowRunnerService workflowRunnerService,
                                                                      IWorkflowService workflowService,
                                                                      ISessionService sessionService,
                                                                      ICacheManager<ElbeRix.Flow.Engine.Runtime.Data.TableTrinket> portalWorkflowCache,
                                                                      ICacheManager<ElbeRix.Flow.Engine.Runtime.Data.TableTrinket> portalWorkflowUserCache,
                                                                      IFlowServerObjectSource flowServerObjectSource) => new PortalDataSourceService(noneStatics,
                                                                                                                                                   workflowRunnerService,
                                                                                                                                                   workflowService,
                                                                                                                                                   sessionService,
                                                                                                                                                   portalWorkflowCache,
                                                                                                                                                   portalWorkflowUserCache,
                                                                                                                                                   flowServerObjectSource);

        /// <summary>
        /// Needs the workflow service, the basic admin service and the server object source, all of
        /// which exist after the core services are built.
        /// </summary>
        public IPortalWorkflowService CreatePortalWorkflowService(IWorkflowService workflowService, IBasicAdminService basicAdminService, IFlowServerObjectSource flowServerObjectSource) => new PortalWorkflowService(workflowService, basicAdminService, flowServerObjectSource);
    }
}
