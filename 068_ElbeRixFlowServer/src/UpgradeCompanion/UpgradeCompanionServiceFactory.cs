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
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.UpgradeCompanion;

public static class UpgradeCompanionServiceFactory
{
    /// <summary>
    /// Paths starting with "~" are app-relative and are resolved through the hosting environment
    /// before combining; any other path is used as given.
    /// </summary>
    private static string CombinePath(string path, string subPath) =>
        Path.Combine(path.StartsWith("~") ? System.Web.Hosting.HostingEnvironment.MapPath(path) : path, subPath);
        
    private const string DefaultAddress = "https://upgrade-companion.example/companion";

    /// <summary>
    /// Wraps each dependency in a delegate so the service queries current server state on every
    /// call instead of holding the dependencies.
    /// </summary>
    public static UpgradeCompanionService CreateNew(IWorkflowService workflowService,
                                                    IConnectorTaskSupplier connectorTaskSupplier,
                                                    IExtendedServerDataSource dataSource,
                                                    IWorkflowSchedulerService workflowSchedulerService,
                                                    IAdSyncSource adSyncSource,
                                                    IServerConfiguration serverConfiguration)
    {
        var createServerWorkflow =
            new Func<Guid, ValueTask<string>>(async id =>
            {
                // The header is not null-checked, so an id with no published workflow throws here
                // rather than returning null.
                var header = workflowService.GetPublishedWorkflowHeaderOrNull(id);
                return await workflowService.GetSerializedWorkflow(header.Version);
            });

        var getServerConnector = new Func<string, Guid, ValueTask<ServerConnector>>(async (connectorTaskId, workflowVersion) =>
        {
            // An unknown connector task yields an empty maybe, and the lambda then returns null
            // rather than throwing.
            var connector = (await connectorTaskSupplier.TryGetConnectorTask(workflowVersion, connectorTaskId))
                .Select(x => x.ConnectorInstanceName);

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
                var flowServerObjectScheduleConfiguration = workflowSchedulerService.GetScheduleConfiguration(id);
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

        var scheduledByAdUser =
            new Func<bool>(() => adSyncSource.GetConfigs(SharedSyncSource.ActiveDirectoryUser).Any());

        var isDeviceEnabled =
            new Func<bool>(() => serverConfiguration.UseDeviceManagement);

        return new UpgradeCompanionService(createServerWorkflow,
            getServerConnector,
            isScheduledByFlow,
            scheduledByAdGroup,
            scheduledByAdUser,
            isDeviceEnabled);
    }
}
