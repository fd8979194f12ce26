/*
 * Pairs a workflow model control with a canvas dockable stored as the current tab.
 */
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Dockables;

namespace ElbeRix.Flow.Designer.Debugging
{
    public class IncludedWorkflowInfo
    {
        public WorkflowModelControl ModelControl { get; set; }

        public FlowCanvasDockable CurrentTab { get; set; }
    }
}
