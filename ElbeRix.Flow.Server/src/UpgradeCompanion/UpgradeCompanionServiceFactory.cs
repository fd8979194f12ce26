/*
 * Builds the upgrade companion service from the server's dependencies. CreateHandler first creates
 * a storage sector for execution runs (blob or file system, as the vault settings choose). It
 * wraps that storage in a run source and builds a connection to the companion address. It then
 * passes these to CreateNew, which turns the remaining dependencies into delegates and method
 * groups for the service constructor. CombinePath uses the hosting environment only for "~" paths,
 * so an app-relative StorageDiskPath needs a running web host.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.StorageFactories;
using ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

namespace ElbeRix.Flow.Server.UpgradeCompanion;

/// <summary>
/// Holds no state; each CreateHandler call builds a new storage, run source, connection and
/// service.
/// </summary>
public static class UpgradeCompanionServiceFactory
{
    /// <summary>
    /// Paths starting with "~" are app-relative and are resolved through the hosting environment
    /// before combining; any other path is used as given.
    /// </summary>
    private static string CombinePath(string path, string subPath) =>
        Path.Combine(path.StartsWith("~") ? System.Web.Hosting.HostingEnvironment.MapPath(path) : path, subPath);
        
    /// <summary>
    /// Fallback used when the "UpgradeCompanionAddress" setting is null, empty or only whitespace.
    /// </summary>
    private const string DefaultAddress = "https://upgrade-companion.example/companion";

    /// <summary>
    /// Some parameters, such as configurationManager and storageSettings, are used only here to
    /// build storage and the connection and are not passed on to CreateNew.
    /// </summary>
    public static IUpgradeCompanionService CreateHandler(IConfigurationManager configurationManager,
                                                         IWorkflowService workflowService,
                                                         NoneStatics noneStatics,
                                                         IConnectorTaskSupplier connectorTaskSupplier,
                                                         IExtendedServerDataSource dataSource,
                                                         IUserService userService,
                                                         IServerLicense serverLicense,
                                                         IServerConfiguration serverConfiguration,
                                                         StorageSettings storageSettings,
                                                         IWorkflowSchedulerService workflowSchedulerService,
                                                         IAdSyncSource adSyncSource,
                                                         IEventSource eventSource,
                                                         IUserSource userSource,
                                                         JsonDotNetSerializer serializer)
    {
        // The runs are kept in their own sector beside the treasures; the address comes from the
        // "UpgradeCompanionAddress" setting.
        var storage = SectorStoreFactory.CreateSectorStorage(storageSettings.ForSector, CombinePath(storageSettings.StorageDiskPath, "UpgradeCompanion"), "UpgradeCompanion");
        // Runs are stored with the same serializer the connection gets below; ExecutionRunSource
        // is given a one-minute TimeSpan.
        var runSource = new ExecutionRunSource(new ExecutionRunStorage(storage, serializer), TimeSpan.FromMinutes(1));
        var address = configurationManager.GetStringSetting("UpgradeCompanionAddress");
        // The connection carries the server license together with the address chosen from the
        // setting or the fallback.
        var connection = new UpgradeCompanionConnection(string.IsNullOrWhiteSpace(address) ? DefaultAddress : address, serverLicense, serializer);

        // The argument order differs from CreateHandler's parameter list, so any change to
        // CreateNew's signature must keep these positions matched.
        return CreateNew(workflowService, connectorTaskSupplier, dataSource, workflowSchedulerService, adSyncSource, serverConfiguration,
            serverLicense, runSource, connection, userSource, eventSource, noneStatics);
    }

    /// <summary>
    /// Wraps each dependency in a delegate so the service queries current server state on every
    /// call instead of holding the dependencies.
    /// </summary>
    private static UpgradeCompanionService CreateNew(IWorkflowService workflowService,
                                                    IConnectorTaskSupplier connectorTaskSupplier,
                                                    IExtendedServerDataSource dataSource,
                                                    IWorkflowSchedulerService workflowSchedulerService,
                                                    IAdSyncSource adSyncSource,
                                                    IServerConfiguration serverConfiguration,
                                                    IServerLicense serverLicense,
                                                    ExecutionRunSource runSource,
                                                    IUpgradeCompanionConnection connection,
                                                    IUserSource userSource,
                                                    IEventSource eventSource,
                                                    NoneStatics noneStatics)
    {
        // Resolves a workflow id to its published header, then fetches the serialized workflow for
        // that header's version.
        var createServerWorkflow =
            new Func<Guid, ValueTask<string>>(async id =>
            {
                // The header is not null-checked, so an id with no published workflow throws here
                // rather than returning null.
                var header = workflowService.GetPublishedWorkflowHeaderOrNull(id);
                return await workflowService.GetSerializedWorkflow(header.Version);
            });

        // Looks up the connector task within a workflow version, keeps only its connector instance
        // name, and resolves that name through the connector source.
        var getServerConnector = new Func<string, Guid, ValueTask<ServerConnector>>(async (connectorTaskId, workflowVersion) =>
        {
            // An unknown connector task yields an empty maybe, and the lambda then returns null
            // rather than throwing.
            var connector = (await connectorTaskSupplier.TryGetConnectorTask(workflowVersion, connectorTaskId))
                .Select(x => x.ConnectorInstanceName);

            // For example, a task whose instance name is "A" returns GetConnectorOrNull("A"),
            // which can itself be null if no connector has that name.
            return connector.TryGetValue(out var connectorName)
                ? dataSource.ConnectorSource.GetConnectorOrNull(connectorName)
                : null;
        });

        // Any failure while reading the schedule counts as "not scheduled", so one broken
        // configuration cannot fail the whole assessment.
        var isScheduledByFlow = new Func<Guid, bool>(id =>
        {
            try
            {
                // The catch below also covers exceptions from IsUpcoming, not only from loading
                // the configuration.
                var flowServerObjectScheduleConfiguration = workflowSchedulerService.GetScheduleConfiguration(id);
                // The null check runs first, so a missing configuration gives false without
                // calling IsUpcoming.
                return flowServerObjectScheduleConfiguration != null &&
                       flowServerObjectScheduleConfiguration.IsUpcoming();
            }
            catch
            {
                return false;
            }
        });
        
          // True as soon as at least one group sync config exists, whether or not it has ever run.
          var scheduledByAdGroup =
                new Func<bool>(() => adSyncSource.GetConfigs(SharedSyncSource.ActiveDirectoryGroup).Any());

        // The service receives this and the group flag joined with ||, so user configs are only
        // read when no group config exists.
        var scheduledByAdUser =
            new Func<bool>(() => adSyncSource.GetConfigs(SharedSyncSource.ActiveDirectoryUser).Any());

        var isDeviceEnabled =
            new Func<bool>(() => serverConfiguration.UseDeviceManagement);

        // Languages and themes are bound as method groups on this one environment source instance,
        // captured when the service is created.
        var environment = dataSource.EnvironmentConfigurationSource;
        // The same runSource fills two constructor parameters, so both refer to one instance. The
        // Azure Active Directory flag is passed separately from the combined group-or-user flag.
        return new UpgradeCompanionService(serverLicense, runSource, runSource, connection,
            userSource.GetUserOrNull,
            getServerConnector,
            createServerWorkflow,
            isDeviceEnabled,
            environment.GetLanguages,
            dataSource.OpenIdConfigurationSource.GetConfigurationOrNull,
            environment.GetThemes,
            isScheduledByFlow,
            () => scheduledByAdGroup() || scheduledByAdUser(),
            () => adSyncSource.GetConfigs(SharedSyncSource.AzureActiveDirectory).Any(),
            eventSource.GetEventConfigurations,
            noneStatics,
            userSource.GetCustomProperties);
    }
}
