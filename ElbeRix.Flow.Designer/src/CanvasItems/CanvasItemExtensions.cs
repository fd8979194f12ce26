using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.CanvasItems
{
    public static class CanvasItemExtensions
    {
        /// <summary>The steps whose data arrows lead into the item.</summary>
        public static IEnumerable<ConnectableItem> DataSources(this ConnectableItem item)
        {
            return item.InboundConnections.Where(c => c.Arrow is DataArrow).Select(c => c.Arrow.SinkItem).Where(i => i != null).ToList();
        }

        /// <summary>The other bounded items in the item's swimlane (all items when there are no lanes).</summary>
        public static IEnumerable<BoundedItem> SwimlaneSiblings(this BoundedItem item)
        {
            var all = item.CanvasProvider?.Items.OfType<BoundedItem>() ?? Enumerable.Empty<BoundedItem>();
            var lane = item.ParentSwimlane;
            return all.Where(i => i != item && (lane == null || lane.Contains(i))).ToList();
        }

        public static bool HasStepConfiguration(this CanvasItem item) => item?.Tag is IStepConfiguration;

        internal static IStepConfiguration GetStepConfigurationOrNull(this CanvasItem item) => item?.Tag as IStepConfiguration;

        /// <summary>Whether the step feeds a start step that is seeded from it in an online lane.</summary>
        public static bool IsDataSourceToOnlineSeededInitialStep(this ConnectableItem item)
        {
            return item.OutboundConnections.Where(c => c.Arrow is DataArrow).Select(c => c.Arrow.TargetItem).OfType<InitialStepItem>()
                .Any(start => start.SwimlaneMode != SwimlaneMode.Offline && start.SwimlaneMode != SwimlaneMode.Deferred);
        }

        /// <summary>Searches the item's caption or text and its configuration.</summary>
        public static bool SearchForText(this CanvasItem item, SearchCondition searchCondition, out SearchMatch match)
        {
            match = null;
            string text = null;
            switch (item)
            {
                case ImageItem image:
                    text = image.TextLabelItemText;
                    break;
                case IEditableText editable when !(item is TextLabelItem):
                    text = editable.Text;
                    break;
            }
            if (!string.IsNullOrEmpty(text) && WorkflowSearch.TryMatchString(text, searchCondition, out match))
            {
                return true;
            }
            if (item is MachineTaskItem || item?.Tag == null)
            {
                // Machine steps are searched through their connector.
                return false;
            }
            // Every configuration has its own SearchForText(SearchCondition, out SearchMatch).
            var method = item.Tag.GetType().GetMethod("SearchForText", BindingFlags.Instance | BindingFlags.Public, null,
                new[] { typeof(SearchCondition), typeof(SearchMatch).MakeByRefType() }, null);
            if (method == null)
            {
                return false;
            }
            var args = new object[] { searchCondition, null };
            var found = (bool)method.Invoke(item.Tag, args);
            match = args[1] as SearchMatch;
            return found;
        }
    }
}
