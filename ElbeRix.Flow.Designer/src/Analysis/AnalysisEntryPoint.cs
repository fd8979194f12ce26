/*
 * A workflow entry point type for analysis graphs, adding nothing to its base.
 */
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal class AnalysisEntryPoint : WorkflowEntryPoint
    {
        public AnalysisEntryPoint(Workflow workflow) : base(workflow) {}
    }
}
