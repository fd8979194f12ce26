/*
 * Collects the version identifiers that a set of canvas items depends on directly, each paired
 * with the image item that references it. Subworkflow items are searched recursively through their
 * own nested item lists. Included workflow and suitcase items contribute their configured version.
 * Terminate task items contribute their linked version only when linked versions are requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Dependency
{
    public class CanvasItemDependencyCalculator : ICanvasItemDependencyCalculator
    {
        public IEnumerable<Guid> GetDirectDependentVersions(IEnumerable<Canvas.Items.CanvasItem> items)
        {
            // Linked versions are included and the items are dropped. Only whole item/version
            // pairs are deduplicated, so one version referenced by two items appears twice.
            return GetDirectDependentVersionsWithItem(items, true).Select(kvp => kvp.Value);
        }

        public IEnumerable<KeyValuePair<CanvasItems.ImageItem, Guid>> GetDirectDependentVersionsWithItem(IEnumerable<Canvas.Items.CanvasItem> items, bool includeLinked)
        {
            // Items with a null Configuration are skipped, and a subworkflow with null Items is
            // searched as if it were empty. Union merges the three sources and drops repeated
            // pairs.
            IEnumerable<KeyValuePair<CanvasItems.ImageItem, Guid>> result = items.OfType<CanvasItems.SubworkflowItem>().Where(item => item.Configuration != null).SelectMany(item => GetDirectDependentVersionsWithItem(item.Configuration.Items ?? new List<Canvas.Items.CanvasItem>(), includeLinked))
                .Union(items.OfType<CanvasItems.IncludedWorkflowItem>().Where(item => item.Configuration != null).Select(item => new KeyValuePair<CanvasItems.ImageItem, Guid>(item, item.Configuration.VersionIdentifier)))
                .Union(items.OfType<CanvasItems.SuitcaseItem>().Where(item => item.Configuration != null).Select(item => new KeyValuePair<CanvasItems.ImageItem, Guid>(item, item.Configuration.VersionIdentifier)));

            if (includeLinked)
            {
                // Guid.Empty in LinkedVersionIdentifier means no link, so those terminators add
                // nothing.
                result = result.Union(items.OfType<CanvasItems.TerminateTaskItem>().Where(item => item.Configuration != null && item.Configuration.LinkedVersionIdentifier != Guid.Empty).Select(item => new KeyValuePair<CanvasItems.ImageItem, Guid>(item, item.Configuration.LinkedVersionIdentifier)));
            }

            return result;
        }
    }
}
