/*
 * Groups the scheduler's workflow settings for dropping, double-clicking and creating tasks, plus
 * any number of custom flows.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    public class FlowConfiguration
    {
        public FlowConfiguration()
        {
            // CustomFlows starts as an empty list so callers can add to it at once; the three
            // Workflow properties stay null.
            CustomFlows = new List<CustomWorkflow>();
        }

        public Workflow DropTask { get; set; }
        public Workflow DoubleClickTask { get; set; }
        public Workflow CreateTask { get; set; }
        public List<CustomWorkflow> CustomFlows { get; set; }
    }
}
