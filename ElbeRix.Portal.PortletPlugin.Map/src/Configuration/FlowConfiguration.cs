/*
 * Groups the workflows a map portlet can trigger: three marker actions, an overlay data source and
 * a list of custom flows. The four single workflows start null, which MapPluginPackage treats as
 * not configured. CustomFlows starts as an empty list.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
    public class FlowConfiguration
    {
        public FlowConfiguration()
        {
            DoubleClickMarker = null;
            DropMarker = null;
            CreateNewMarker = null;
            OverlaysDataSource = null;
            CustomFlows = new List<CustomWorkflow>();
        }

        public Workflow DoubleClickMarker { get; set; }

        public Workflow DropMarker { get; set; }

        public Workflow CreateNewMarker { get; set; }

        public Workflow OverlaysDataSource { get; set; }

        public List<CustomWorkflow> CustomFlows { get; set; }
    }
}
