/*
 * Groups three single Workflow settings and a list of CustomWorkflow entries; the constructor
 * creates only the list, so the three Workflow properties start null.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class FlowConfiguration
    {
        public Workflow DropTask { get; set; }
        public Workflow DoubleClickTask { get; set; }
        public Workflow CreateTask { get; set; }
        public List<CustomWorkflow> CustomFlows { get; set; }
        public FlowConfiguration()
        {
            CustomFlows = new List<CustomWorkflow>();
        }
    }
}
