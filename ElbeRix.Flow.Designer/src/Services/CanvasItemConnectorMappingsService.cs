/*
 * Finds the connector configurations that a canvas needs but the connector provider cannot supply.
 * Machine task items are gathered from the canvas, descending recursively into subworkflows. The
 * online-configured tasks whose connector instance name matches none of the provider's instance
 * names are returned.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Connector.Designer;

namespace ElbeRix.Flow.Designer.Services
{
    public class CanvasItemConnectorMappingsService
    {
        /// <summary>
        /// Returns an empty list when items is null or the provider has no configurations. Example:
        /// with tasks naming X and Y and a provider offering only X, Y's configuration is returned;
        /// a task not configured for online, or one with no instance name, is never returned.
        /// </summary>
        public virtual List<MachineStepConfiguration> GetMachineStepConfigurationsRequiredConnectorsMappings(
            IEnumerable<CanvasItem>? items, IConnectorProvider connectorProvider)
        {
            if (items == null)
            {
                return [];
            }
            if (connectorProvider?.Configurations == null
                || !connectorProvider.Configurations.Any())
            {
                return [];
            }

            return GetAllMachineTaskItems(items)
                .Where(t => t.Configuration?.ConnectorInstanceName != null &&
                            t.ConfiguredForOnline)
                .Where(t => connectorProvider.InstanceNames.All(
                        n => n != t.Configuration.ConnectorInstanceName))
                .Select(m => m.Configuration).ToList();
        }

        /// <summary>
        /// Lazy recursive walk in which each subworkflow is replaced by the machine tasks found
        /// among its own items; the subworkflow itself is not yielded.
        /// </summary>
        public virtual IEnumerable<MachineTaskItem> GetAllMachineTaskItems(
            IEnumerable<CanvasItem>? items)
        {
            if (items == null)
            {
                yield break;
            }
            foreach (var i in items.OfType<ImageItem>())
            {
                if (i is SubworkflowItem sub)
                {
                    foreach (var subTask
                             in GetAllMachineTaskItems(sub.AllCanvasItems.
                                                           OfType<ImageItem>()))
                    {
                        yield return subTask;
                    }
                    continue;
                }

                if (i is MachineTaskItem m)
                {
                    yield return m;
                }
            }
        }
    }
}
