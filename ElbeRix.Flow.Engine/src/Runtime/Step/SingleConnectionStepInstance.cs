/*
 * Base for steps with one way on: Execute awaits the Run hook and then returns the step's Next, so
 * a subclass overrides only Run and always leads to the same target.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>A step with one way on: it does its work, then leads to its one target.</summary>
    [Serializable]
    public class SingleConnectionStepInstance : WorkflowStepInstance
    {
        public SingleConnectionStepInstance(SingleConnectionStep step) : base(step)
        {
        }

        public new SingleConnectionStep Step => (SingleConnectionStep)base.Step;

        public override async Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            await Run(trinkets, context, cancellationToken).ConfigureAwait(false);
            return Step.Next;
        }

        /// <summary>
        /// Does nothing by default, so a step without work simply passes on to Next.
        /// </summary>
        protected virtual Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
