/*
 * A connection to a target step that also records a parallelity count fixed at construction.
 */
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Designer.Analysis
{
	class AnalysisStepConnection : Connection
	{
		public AnalysisStepConnection(WorkflowStep target, int parallelity) : base(target)
		{
			this.Parallelity = parallelity;
		}

		public int Parallelity { get; }
	}
}
