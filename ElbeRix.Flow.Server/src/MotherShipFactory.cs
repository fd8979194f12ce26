/*
 * Builds the server's whole object graph and wraps it in one MotherShip. A single
 * CompositionFactory creates each piece, and a few pieces are built directly. Data sources,
 * storages, caches, loggers and the license come first. Services and servers follow, each
 * receiving the objects created before it. The same instances are passed to many consumers, so for
 * example one serializer, one user service and one data source are shared across the graph. Local
 * variables must be declared before they are used, so the order of the calls follows the
 * dependencies, and moving a call above one of its inputs stops the build.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.ApiImplementation;
using ElbeRix.Flow.Server.ApiImplementation.Lockout;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.UpgradeCompanion;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server
{
    /// <summary>
    /// Holds no state; its one method builds a fresh graph on each call.
    /// </summary>
    public static class MotherShipFactory
    {
        /// <summary>
        /// storageSettings feeds the storages, the data source and every cache, and goes whole to
        /// the upgrade companion handler. configurationManager is handed to several services but is
        /// not passed to MotherShip. serverConfiguration is passed to many services and is also
        /// kept by MotherShip.
        /// </summary>
        public static IMotherShip CreateMotherShip(
            Framework.DotNet.Storage.StorageSettings storageSettings,
            IConfigurationManager configurationManager,
            IServerConfiguration serverConfiguration)
        {
            // All Create calls below go through this one factory instance.
            var compositionFactory = new CompositionFactory();

            // One resolver instance, built directly, is given to the execution service, the
            // workflow runner, the suitcase service and the runtime server so they share it. It is
            // not passed to MotherShip.
            var globalAppPackageCacheResolver = new GlobalAppPackageCacheResolver();

            // Only MotherShip receives the translations. The time provider also goes to the sync
            // service.
            Translations translations = compositionFactory.CreateTranslations();
            ITimeProvider timeProvider = compositionFactory.CreateTimeProvider();

            // The serializer goes to the workflow service, the event registrar, the event
            // processor and MotherShip. The trinket serializer and the type name handler go only
            // to MotherShip.
            ISerializer serializer = compositionFactory.CreateSerializer();
            JsonTrinketSerializer trinketSerializer = compositionFactory.CreateTrinketSerializer();
            var typeNameHandler = compositionFactory.CreateTypeNameHandler();

            // The factory returns two loggers as a tuple. ncLogger goes to the data source and
            // several services. msLogger goes to the license, installation, job and sync parts and
            // is the only logger MotherShip keeps.
            var logger = compositionFactory.CreateLogger();
            var ncLogger = logger.Item1;
            var msLogger = logger.Item2;

            // Both storages are built from the same settings. The treasure storage goes only to
            // noneStatics and the clean-up service. The suitcase storage is wrapped by the manager
            // below and also passed to MotherShip itself.
            var treasureStorage = compositionFactory.CreateTreasureStorage(storageSettings);
            var suitcaseStorage = compositionFactory.CreateSuitcaseStorage(storageSettings);

            // One manager instance is shared by the session service, the suitcase service, the
            // runtime server and MotherShip.
            var suitcaseStorageManager = compositionFactory.CreateSuitcaseStorageManager(suitcaseStorage);

            // The data source is the hub of the graph: nearly every later call reads one of its
            // source properties. The job runner, the upgrade companion handler and MotherShip
            // receive the whole object.
            var dataSource = compositionFactory.CreateExtendedDataSource(ncLogger, storageSettings);
            var documentProvider = compositionFactory.CreateDocumentProvider();
            // The connector info provider is built from the document provider, so it must come
            // after it.
            var connectorInfoProvider = compositionFactory.CreateConnectorInfoProvider(documentProvider);

            // noneStatics needs the data source's process source, so it must follow the data
            // source. Its PackingKit property is passed on its own to the workflow, connector
            // task, suitcase and monitoring services.
            var noneStatics = compositionFactory.CreateNoneStatics(dataSource.ProcessSource, treasureStorage);

            #region cache

            // Every cache here is built only from storageSettings. The token wrapper cache goes to
            // the sync service. The shared workflow header cache goes to the execution and help
            // services.
            var tokenWrapperCache = compositionFactory.CreateTokenWrapperCache(storageSettings);
            var sharedWorkflowHeaderCache = compositionFactory.CreateSharedWorkflowHeaderCache(storageSettings);

            // Both portal caches are consumed only by the portal data source service, besides
            // being kept by MotherShip.
            var portalWorkflowCache = compositionFactory.CreatePortalWorkflowCache(storageSettings);
            var portalWorkflowUserCache = compositionFactory.CreatePortalWorkflowUserCache(storageSettings);

            // The license is built from msLogger and the configuration. It is among the most
            // widely shared objects, reaching licensing, events, push notifications, usage,
            // installation, upgrade and runtime parts.
            var serverLicense = compositionFactory.CreateServerLicense(msLogger, serverConfiguration);
            // Concurrent sessions are derived from the license, so this call must follow it. The
            // monitoring server consumes the result.
            var concurrentSessions = compositionFactory.CreateConcurrentSessions(serverLicense);

            #endregion cache

            #region main dependencies

            // Reads only the server object source and goes straight to MotherShip; no later call
            // consumes it.
            var workflowSubscriptionServer = compositionFactory.CreateWorkflowSubscriptionServer(dataSource.FlowServerObjectSource);

            // Built from ncLogger and the connector source, and consumed only by MotherShip.
            var externalTokenExchangeService = compositionFactory.CreateTokenExchangeService(ncLogger, dataSource.ConnectorSource);

            // Created before the application package service because it is one of that service's
            // arguments. The application package server reuses the same instance.
            var applicationPackagePortalTabsService =
                compositionFactory.CreateApplicationPackagePortalTabsService(
                    dataSource.WorkflowSource,
                    dataSource.FlowServerObjectSource,
                    serverConfiguration);

            // Starts a chain in which each service is an argument of the next: package service,
            // license service, user service, metadata service, then version service.
            var applicationPackageService = compositionFactory.CreateApplicationPackageService(
                dataSource.ApplicationPackageSource,
                dataSource.FlowServerObjectSource,
                applicationPackagePortalTabsService);

            // Combines the package service with the license. The user service, the license
            // validator, the basic admin service and the connector task service all consume the
            // result.
            var serverLicenseService = compositionFactory.CreateServerLicenseService(
                applicationPackageService,
                serverLicense);

            // The user service is one of the most shared objects below. Menu, workflow, session,
            // execution, portal, authentication and monitoring parts all receive this one
            // instance.
            var userService = compositionFactory.CreateUserService(
                dataSource.UserSource,
                dataSource.ApplicationPackageSource,
                serverLicenseService);

            var applicationMetaDataService = compositionFactory.CreateApplicationMetaDataService(
                dataSource.UserSource,
                dataSource.FlowServerObjectSource,
                dataSource.EnvironmentConfigurationSource,
                userService);

            // The version service is consumed by the menu admin server, the workflow service and
            // both package-side and admin-side workflow services.
            var serverObjectVersionService = compositionFactory.CreateServerObjectVersionService(
                ncLogger,
                dataSource.FlowServerObjectSource,
                applicationMetaDataService);

            // Built from ncLogger and the configuration. It feeds the menu admin server, the
            // session, basic admin and device services, the authentication server and the logging
            // lockout wrapper.
            var systemEventService = compositionFactory.CreateSystemEventService(ncLogger, serverConfiguration);

            // The instance created here is passed both to the workflow admin server and to
            // MotherShip.
            var menuConfigurationAdminServer = compositionFactory.CreateMenuConfigurationAdminServer(
                dataSource.MenuConfigurationSource,
                dataSource.WorkflowSource,
                serverObjectVersionService,
                systemEventService);

            // A branding server and, further down, a branding service are both built from the
            // environment configuration source as separate objects.
            var brandingServer = compositionFactory.CreateBrandingServer(dataSource.EnvironmentConfigurationSource);

            // The supplier reads the workflow source and noneStatics. It is shared by the
            // connector task service, the upgrade companion handler and MotherShip.
            var connectorTaskSupplier = compositionFactory.CreateConnectorTaskSupplier(
                dataSource.WorkflowSource,
                noneStatics);

            // Takes no inputs. The connector task service and the basic admin server receive the
            // same instance.
            var flowConnectorTaskCache = compositionFactory.FlowConnectorTaskCache();

            // The role tree service is passed to the workflow service, the license validator, the
            // basic admin service and the monitoring server.
            var roleTreeService = compositionFactory.CreateRoleTreeService(
                dataSource.UserSource,
                dataSource.ApplicationPackageSource);

            // These three services are built only as inputs for the workflow service. The branding
            // service is also reused by monitoring, and the menu configuration service by the
            // workflow admin server.
            var menuItemService = compositionFactory.CreateMenuItemService(userService);
            var brandingService = compositionFactory.CreateBrandingService(dataSource.EnvironmentConfigurationSource);
            var menuConfigurationService =
                compositionFactory.CreateMenuConfigurationService(
                    dataSource.MenuConfigurationSource,
                    userService);

            // The workflow service and the suitcase service share this provider.
            var authenticationDefinitionProvider = compositionFactory.CreateAuthDefinitionProvider(dataSource.ConnectorSource);

            // Aggregates most of what was built so far, so it must come after all of its inputs.
            // Many later parts receive this instance, including the license validator, execution,
            // runner, scheduler, help, suitcase, runtime, admin and portal parts.
            var workflowService = compositionFactory.CreateWorkflowService(
                dataSource.WorkflowSource,
                dataSource.FlowServerObjectSource,
                dataSource.MenuConfigurationSource,
                dataSource.ConnectorSource,
                noneStatics.PackingKit,
                serializer,
                roleTreeService,
                userService,
                menuItemService,
                brandingService,
                menuConfigurationService,
                serverObjectVersionService,
                authenticationDefinitionProvider);

            // Works only with data source properties, so it could run earlier. It must precede the
            // event registrar, the execution service and the clean-up service, which take it as an
            // argument.
            var processService = compositionFactory.CreateProcessService(
                dataSource.ProcessSource,
                dataSource.FlowServerObjectSource,
                dataSource.MonitoredApplicationSource,
                dataSource.ExecutionSource);

            // The session service needs the user service and the suitcase storage manager. It must
            // precede push notifications, device management and the authentication server.
            var sessionService = compositionFactory.CreateSessionService(
                dataSource.SessionSource,
                dataSource.HelpRequestSource,
                systemEventService,
                userService,
                suitcaseStorageManager);

            // The event registrar combines the serializer, the process service and the license.
            // Most admin, execution, help, suitcase and runtime parts below receive it.
            var eventRegistrerService = compositionFactory.CreateEventRegistrerService(
                dataSource.EventSource,
                dataSource.MonitoredApplicationSource,
                serializer,
                processService,
                serverLicense);

            // Needs the workflow service and the license service, so it sits after both. Its
            // output feeds basic admin, usage file, license updater, sync, client-type validation
            // and environment configuration.
            var licenseValidator = compositionFactory.CreateLicenseValidator(
                dataSource.UserSource,
                dataSource.TaskCounterSource,
                roleTreeService,
                workflowService,
                serverLicenseService,
                serverLicense,
                serverConfiguration);

            // This service is consumed only by the basic admin service and the application package
            // server.
            var applicationPackageUserDetailsService = compositionFactory.CreateApplicationPackageUserDetailsService(
                dataSource.ApplicationPackageSource);

            // Bundles user, session, connector and package sources with licensing and events.
            // Nearly every later admin, execution and runtime part receives this instance, but
            // MotherShip does not receive it directly.
            var basicAdminService = compositionFactory.CreateBasicAdminService(
                ncLogger,
                dataSource.UserSource,
                dataSource.SessionSource,
                dataSource.ConnectorSource,
                dataSource.ExternalProvidersSource,
                dataSource.FlowServerObjectSource,
                dataSource.ApplicationPackageSource,
                connectorInfoProvider,
                eventRegistrerService,
                systemEventService,
                applicationPackageService,
                serverLicenseService,
                applicationPackageUserDetailsService,
                licenseValidator,
                roleTreeService);

            // Depends on the session service. Its only consumers are the execution service and the
            // help service.
            var pushNotificationService = compositionFactory.CreatePushNotificationService(sessionService, msLogger, serverLicense);

            // Combines the connector source, the task supplier, the shared task cache and
            // noneStatics' packing kit.
            var connectorTaskService = compositionFactory.CreateConnectorTaskService(
                dataSource.ConnectorSource,
                connectorInfoProvider,
                serverLicenseService,
                connectorTaskSupplier,
                flowConnectorTaskCache,
                userService,
                noneStatics.PackingKit);

            // Shared by the execution, workflow runner, package server, suitcase and runtime
            // parts.
            var applicationPackageConnectorService = compositionFactory.CreateApplicationPackageConnectorService(
                dataSource.ConnectorSource,
                applicationPackageService);

            // Needs the push notification, basic admin, connector task and process services, so it
            // comes this late. It receives the shared header cache and the cache resolver.
            var executionService = compositionFactory.CreateExecutionService(
                configurationManager,
                noneStatics,
                dataSource.ExecutionSource,
                dataSource.HelpRequestSource,
                dataSource.FlowServerObjectSource,
                dataSource.MonitoredApplicationSource,
                dataSource.SessionSource,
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

            // Built after the execution service, which it takes as input. The scheduler, the event
            // processor and two portal services depend on it.
            var workflowRunnerService = compositionFactory.CreateWorkflowRunnerService(
                noneStatics,
                dataSource.FlowServerObjectSource,
                workflowService,
                eventRegistrerService,
                sessionService,
                processService,
                executionService,
                basicAdminService,
                userService,
                connectorTaskService,
                applicationPackageConnectorService,
                ncLogger,
                configurationManager,
                globalAppPackageCacheResolver);

            // The scheduler uses the runner and the environment configuration source. It goes to
            // the upgrade companion handler, the job runner, the workflow admin server and
            // MotherShip.
            var workflowSchedulerService = compositionFactory.CreateWorkflowSchedularService(
                ncLogger,
                dataSource.FlowServerObjectSource,
                dataSource.EnvironmentConfigurationSource,
                workflowRunnerService,
                workflowService,
                userService);

            // Turns stored events into runs through the workflow runner, using the same serializer
            // as the event registrar.
            var eventProcessorService = compositionFactory.CreateEventProcessorService(
                dataSource.UserSource,
                dataSource.EventSource,
                serializer,
                workflowRunnerService);

            // The usage file generator is consumed by the license updater, the job runner and the
            // environment configuration server.
            var usageFileGenerator = compositionFactory.CreateUsageFileGenerator(licenseValidator, serverLicense, msLogger);

            var licenseUpdater = compositionFactory.CreateLicenseUpdater(
                usageFileGenerator,
                licenseValidator,
                serverLicense,
                msLogger,
                serverConfiguration);

            // Built only to feed the server installation info updater.
            var installationConnectorInfoService = compositionFactory.CreateInstallationConnectorInfoService(
                dataSource.ConnectorSource,
                connectorInfoProvider,
                basicAdminService);

            // A single customer installation object is shared by the installation info updater and
            // the component installation info server.
            var customerInstallation = compositionFactory.CreateFlowHomeRemoteCustomerInstallation(msLogger, serverConfiguration);

            var serverInstallationInfoUpdater = compositionFactory.CreateServerInstallationInfoUpdater(
                customerInstallation,
                serverLicense,
                msLogger,
                installationConnectorInfoService,
                serverConfiguration);

            // Takes the treasure storage, which no other service receives apart from noneStatics.
            var cleanUpService = compositionFactory.CreateCleanUpService(
                dataSource.ProcessSource,
                dataSource.EventSource,
                dataSource.SessionSource,
                processService,
                treasureStorage,
                configurationManager);

            // Built by a separate static factory rather than compositionFactory. It gets a freshly
            // constructed JsonDotNetSerializer instead of the shared serializer. It receives the
            // whole data source and, separately, three of its sources.
            var upgradeCompanionServiceHandler = UpgradeCompanionServiceFactory.CreateHandler(
                configurationManager,
                workflowService,
                noneStatics,
                connectorTaskSupplier,
                dataSource,
                userService,
                serverLicense,
                serverConfiguration,
                storageSettings,
                workflowSchedulerService,
                dataSource.AdSyncSource,
                dataSource.EventSource,
                dataSource.UserSource,
                new JsonDotNetSerializer());

            // Gathers the background workers built above: scheduler, event processor, license
            // updater, usage file, installation updater, clean-up and upgrade handler. The sync
            // service and the workflow admin server take it as an argument, so it must be created
            // before them.
            var jobRunner = compositionFactory.CreateJobRunner(
                dataSource,
                msLogger,
                configurationManager,
                workflowSchedulerService,
                serverConfiguration,
                eventProcessorService,
                licenseUpdater,
                usageFileGenerator,
                serverInstallationInfoUpdater,
                cleanUpService,
                upgradeCompanionServiceHandler);

            // Needs the job runner and the token wrapper cache. It must precede the basic admin
            // server and the authenticate service, which both use it.
            var syncService = compositionFactory.CreateSyncService(
                dataSource.UserSource,
                dataSource.AdSyncSource,
                tokenWrapperCache,
                msLogger,
                jobRunner,
                timeProvider,
                licenseValidator,
                serverConfiguration);

            // The folder, workflow, import, encryption, menu and file services built here serve
            // only to assemble the application package server. Of them, only the folder service is
            // also kept by MotherShip.
            var applicationPackageFolderService =
                compositionFactory.CreateApplicationPackageFolderService(
                    dataSource.FlowServerObjectSource,
                    dataSource.ApplicationPackageSource);

            var applicationPackageWorkflowService =
                compositionFactory.CreateApplicationPackageWorkflowService(
                    ncLogger,
                    dataSource.FlowServerObjectSource,
                    serverObjectVersionService,
                    userService);

            var applicationPackageImportService = compositionFactory.CreateApplicationPackageImportService();

            var applicationPackageEncryptionService = compositionFactory.CreateApplicationPackageEncryptionService();

            var applicationPackageMenuService = compositionFactory.CreateApplicationPackageMenuService(
                dataSource.MenuConfigurationSource);

            var applicationPackageFileService = compositionFactory.CreateApplicationPackageFileService(
                workflowService,
                dataSource.FlowServerObjectSource,
                dataSource.WorkflowSource,
                configurationManager);

            // Receives the package-side services together with three data source properties.
            var applicationPackageServer = compositionFactory.CreateApplicationPackageServer(
                applicationPackageFolderService,
                applicationPackageEncryptionService,
                applicationPackageFileService,
                applicationPackagePortalTabsService,
                applicationPackageMenuService,
                applicationPackageWorkflowService,
                applicationPackageConnectorService,
                applicationPackageService,
                applicationPackageUserDetailsService,
                applicationPackageImportService,
                dataSource.ApplicationPackageSource,
                dataSource.MenuConfigurationSource,
                dataSource.FlowServerObjectSource);

            // One referee instance is shared by the basic admin server and the lockout wrapper
            // around authentication.
            var lockoutReferee = compositionFactory.CreateLockoutRefree(dataSource.UserSource, serverConfiguration);

            // Used by the basic admin server and the runtime server.
            var helpService = compositionFactory.CreateHelpService(
                noneStatics,
                dataSource.HelpRequestSource,
                dataSource.FlowServerObjectSource,
                dataSource.SessionSource,
                workflowService,
                eventRegistrerService,
                pushNotificationService,
                sharedWorkflowHeaderCache);

            var openIdConfigurationService = compositionFactory.CreateOpenIdConfigurationService(dataSource.OpenIdConfigurationSource);

            // Depends on the session service and event handling. The basic admin server and the
            // authentication server consume it.
            var deviceManagementService = compositionFactory.CreateDeviceManagementService(
                dataSource.DeviceSource,
                sessionService,
                systemEventService,
                eventRegistrerService);

            // Needs the sync service and the shared connector task cache. The monitoring server
            // takes this server as an argument, so monitoring must come after it.
            var basicAdminServer = compositionFactory.CreateBasicAdminServer(
                serverConfiguration,
                basicAdminService,
                eventRegistrerService,
                helpService,
                openIdConfigurationService,
                userService,
                deviceManagementService,
                lockoutReferee,
                dataSource.UserSource,
                flowConnectorTaskCache,
                syncService);

            var clientTypeLicenseValidationService =
                compositionFactory.CreateClientTypeLicenseValidationService(
                    licenseValidator,
                    serverLicense);

            // The key provider is read from the configuration. It goes to the authentication
            // server and MotherShip.
            var rsaKeyProvider = compositionFactory.CreateRsaKeyProvider(serverConfiguration);

            // Used only by the authenticate service.
            var testConnectorCredentialsService = compositionFactory.CreateTestConnectorCredentialsService(
                dataSource.ConnectorSource,
                basicAdminService,
                connectorTaskService);

            var sessionTimeoutService = compositionFactory.CreateSessionTimeoutService(serverConfiguration);

            // The authenticate service is passed to the authentication server and is also kept by
            // MotherShip.
            var authenticateService = compositionFactory.CreateAuthenticateService(
                dataSource.AdSyncSource,
                dataSource.SessionSource,
                dataSource.UserSource,
                dataSource.ConnectorSource,
                dataSource.OpenIdConfigurationSource,
                syncService,
                userService,
                testConnectorCredentialsService,
                sessionTimeoutService,
                serverConfiguration);

            // This inner server is never passed to MotherShip; it is only handed to the lockout
            // layer below.
            var authenticationServer = compositionFactory.CreateAuthenticationServer(
                serverConfiguration,
                dataSource.EnvironmentConfigurationSource,
                dataSource.AdSyncSource,
                dataSource.OpenIdConfigurationSource,
                basicAdminService,
                userService,
                sessionService,
                deviceManagementService,
                authenticateService,
                systemEventService,
                openIdConfigurationService,
                clientTypeLicenseValidationService,
                rsaKeyProvider);

            // Layers the lockout referee over the inner authentication server, and this result is
            // in turn handed only to the logging layer.
            var lockoutAuthenticationServer = compositionFactory.CreateLockoutAuthenticationServer(
                authenticationServer,
                lockoutReferee);

            // The outermost layer adds the system event service. MotherShip receives only this
            // layer, so requests to it pass through every layer.
            var loggingLockoutAuthenticationServer = compositionFactory.CreateLoggingLockoutAuthenticationServer(
                systemEventService,
                lockoutAuthenticationServer);

            // Built only for the runtime server.
            var suitcaseService = compositionFactory.CreateSuitcaseService(
                configurationManager,
                dataSource.FlowServerObjectSource,
                dataSource.WorkflowSource,
                noneStatics.PackingKit,
                suitcaseStorageManager,
                workflowService,
                connectorTaskService,
                applicationPackageConnectorService,
                basicAdminService,
                userService,
                eventRegistrerService,
                authenticationDefinitionProvider,
                globalAppPackageCacheResolver);

            // The runtime server takes the upgrade companion handler and the shared cache resolver
            // along with the execution-side services.
            var runtimeServer = compositionFactory.CreateRuntimeServer(
                serverConfiguration,
                noneStatics,
                dataSource.TaskCounterSource,
                dataSource.SessionSource,
                dataSource.UserSource,
                dataSource.FlowServerObjectSource,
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
                suitcaseStorageManager,
                globalAppPackageCacheResolver,
                configurationManager,
                upgradeCompanionServiceHandler);

            // Uses both loggers, the license, the license validator and the usage file generator.
            var environmentConfigurationServer = compositionFactory.CreateEnvironmentConfigurationServer(
                ncLogger,
                serverConfiguration,
                licenseValidator,
                serverLicense,
                msLogger,
                dataSource.EnvironmentConfigurationSource,
                usageFileGenerator);

            // Needs the basic admin server and concurrent sessions, so it can only be built after
            // both.
            var monitoringServer = compositionFactory.CreateMonitoringService(
                processService,
                roleTreeService,
                executionService,
                brandingService,
                userService,
                concurrentSessions,
                dataSource.ExecutionSource,
                dataSource.FlowServerObjectSource,
                dataSource.EnvironmentConfigurationSource,
                dataSource.MonitoredApplicationSource,
                noneStatics.PackingKit,
                basicAdminServer);

            // Reuses the same customer installation object as the installation info updater.
            var componentInstallationInfoServer = compositionFactory.CreateComponentInstallationInfoServer(
                customerInstallation,
                serverLicense,
                msLogger);

            // Needs the job runner, the scheduler and the menu configuration admin server. The
            // portal execution service takes the result, so this call must precede it.
            var workflowAdminServer = compositionFactory.CreateWorkflowAdminServer(
                noneStatics,
                dataSource.FlowServerObjectSource,
                dataSource.ApplicationPackageSource,
                dataSource.MonitoredApplicationSource,
                dataSource.MenuConfigurationSource,
                dataSource.ConnectorSource,
                dataSource.UserSource,
                dataSource.OpenIdConfigurationSource,
                connectorInfoProvider,
                basicAdminService,
                workflowService,
                serverObjectVersionService,
                menuConfigurationService,
                eventRegistrerService,
                executionService,
                applicationMetaDataService,
                connectorTaskService,
                workflowSchedulerService,
                jobRunner,
                menuConfigurationAdminServer);

            // The four portal services reuse the runner, the workflow, session and basic admin
            // services. MotherShip receives all four.
            var portalExecutionService = compositionFactory.CreatePortalExecutionService(
                noneStatics,
                sessionService,
                workflowRunnerService,
                workflowService,
                workflowAdminServer);

            var portalConnectorService = compositionFactory.CreatePortalConnectorService(
                basicAdminService,
                userService);

            var portalDataSourceService = compositionFactory.CreatePortalDataSourceService(
                noneStatics,
                workflowRunnerService,
                workflowService,
                sessionService,
                portalWorkflowCache,
                portalWorkflowUserCache,
                dataSource.FlowServerObjectSource);

            var portalWorkflowService = compositionFactory.CreatePortalWorkflowService(
                workflowService,
                basicAdminService,
                dataSource.FlowServerObjectSource);

            // Built from msLogger and the configuration, and consumed only by MotherShip.
            var pineCodeService = compositionFactory.CreatePineCodeService(msLogger, serverConfiguration);

            #endregion main dependencies

            // MotherShip receives a selection of the objects built above. Objects used only as
            // inputs, such as basicAdminService, helpService, suitcaseService and the two inner
            // authentication layers, are not passed to it directly. Neither are
            // configurationManager and storageSettings.
            return new MotherShip(serverConfiguration, msLogger, timeProvider, serializer, trinketSerializer, typeNameHandler, translations, noneStatics, suitcaseStorage, suitcaseStorageManager, dataSource,
                tokenWrapperCache, sharedWorkflowHeaderCache, portalWorkflowCache, portalWorkflowUserCache, serverLicense, concurrentSessions, documentProvider,
                connectorInfoProvider, workflowSubscriptionServer, externalTokenExchangeService, menuConfigurationAdminServer, brandingServer, connectorTaskSupplier,
                flowConnectorTaskCache, applicationPackagePortalTabsService, applicationPackageService, serverLicenseService, applicationMetaDataService,
                userService, syncService, jobRunner, applicationPackageServer, basicAdminServer, loggingLockoutAuthenticationServer, authenticateService, runtimeServer,
                environmentConfigurationServer, connectorTaskService, monitoringServer, componentInstallationInfoServer, workflowAdminServer, licenseUpdater, serverInstallationInfoUpdater,
                eventProcessorService, workflowSchedulerService, usageFileGenerator, cleanUpService, portalDataSourceService, portalConnectorService,
                portalExecutionService, portalWorkflowService, rsaKeyProvider, workflowRunnerService, pineCodeService, sessionService, workflowService, roleTreeService,
                licenseValidator, applicationPackageFolderService, serverObjectVersionService, processService, executionService, upgradeCompanionServiceHandler);
        }
    }
}
