/*
 * Workflows bound to the board: one for dropping a card, one for double-clicking it, and a list of
 * custom flows that starts empty rather than null.
 */
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class FlowConfiguration
    {
        public FlowConfiguration()
        {
            DoubleClickTask = null;
            DropTask = null;
            CustomFlows = new List<CustomWorkflow>();
        }

        public Workflow DropTask { get; set; }

        public Workflow DoubleClickTask { get; set; }

        public List<CustomWorkflow> CustomFlows { get; set; }
    }
}
