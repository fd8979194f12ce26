using System.Collections.Generic;
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// Maps the chart's user actions to workflows. Action properties left unset are null.
    /// </summary>
    public class FlowConfiguration
    {
        /// <summary>
        /// Controls behavior of the gantt control when task row is dropped from one place to another
        /// </summary>
        public Workflow DropTask { get; set; }

        /// <summary>
        /// Controls behavior of the gantt control when user double clicks over task row
        /// </summary>
        public Workflow DoubleClickTask { get; set; }

        /// <summary>
        /// Controls behavior of the gantt control when new task dependency is added to graph by user by pulling the pin from one task until it hits to another
        /// </summary>
        public Workflow CreateDependency { get; set; }

        /// <summary>
        /// Controls behavior of the gantt control when user deletes existing task depenedncy by using context menu
        /// </summary>
        public Workflow DeleteDependency { get; set; }

        /// <summary>
        /// Workflow run when task rows are reordered.
        /// </summary>
        public Workflow ReorderTasks { get; set; }

        public List<CustomWorkflow> CustomFlows { get; set; }

        public FlowConfiguration()
        {
            // Initialized so that custom flows can be appended without a null check.
            CustomFlows = new List<CustomWorkflow>();
        }
    }
}
