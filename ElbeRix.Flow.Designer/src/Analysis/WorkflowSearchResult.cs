/*
 * Pairs a search match with the canvas item it was found on; the constructor is the only place
 * that sets either value.
 */
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.Analysis
{
    public class WorkflowSearchResult
    {
        public WorkflowSearchResult(SearchMatch searchMatch, Canvas.Items.CanvasItem item)
        {
            Item = item;
            SearchMatch = searchMatch;
        }

        public SearchMatch SearchMatch { get; private set; }
        public Canvas.Items.CanvasItem Item { get; private set; }
    }
}
