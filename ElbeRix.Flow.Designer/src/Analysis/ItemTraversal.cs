/*
 * Walks canvas image items depth first along the target items of their outbound connection arrows.
 * It calls the callback once per item reached, with the item it came from. The visited set holds
 * only the current path, so cycles stop the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Designer.Canvas.Items;
    using ElbeRix.Flow.Designer.CanvasItems;

    public static class ItemTraversal
    {
        public delegate void ItemEncounterCallback(ImageItem item, ImageItem previous);

        public static void Traverse(ImageItem fromStep, ItemEncounterCallback action)
        {
            HashSet<ImageItem> visited = new HashSet<ImageItem>(); ;
            // The start item is reported with a null previous item.
            Traverse(fromStep, null, action, visited);
        }

        private static void Traverse(ImageItem step, ImageItem previous, ItemEncounterCallback action, HashSet<ImageItem> visited)
        {
            // The callback runs before the item is marked visited, so it sees every arrival,
            // including repeats reached by other paths.
            action(step, previous);
            visited.Add(step);
            foreach (var target in step.OutboundConnections.Select(c => c.Arrow.TargetItem).OfType<ImageItem>().Where(i => !visited.Contains(i)))
            {
                Traverse(target, step, action, visited);
            }
			// Unmarking on the way back lets an item reached by two routes be visited twice. For
			// example, with A→B, A→C and B→C, C is reported once from B and again from A.
			visited.Remove(step);
        }
    }
}
