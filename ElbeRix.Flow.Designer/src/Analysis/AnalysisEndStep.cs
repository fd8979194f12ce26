/*
 * Marks the end of an analysed scope: ScopeChange is true, and a set ResultVariable becomes the
 * step's only output in StepAnalyzer.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Analysis
{
    class AnalysisEndStep : AnalysisStep
    {
        public AnalysisEndStep(Workflow workflow, bool clearHistory) : base(workflow, clearHistory) {}
        
        public WorkflowVariable ResultVariable { get; set; }

        public override bool ScopeChange => true;
    }
}
