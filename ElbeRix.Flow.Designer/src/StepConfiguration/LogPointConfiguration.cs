/*
 * Problem checking uses only the variable space: each logged variable is tested against it and an
 * unresolvable one becomes a blocker naming it, while output stays empty whatever the inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Search;


namespace ElbeRix.Flow.Designer.StepConfiguration
{
    /// <summary>
    /// Log point settings; the step outputs no variables.
    /// </summary>
    [Serializable]
    public class LogPointConfiguration : IStepConfiguration
    {
        public string Name { get; set; }

        /// <summary>
        /// The logged variables; each entry is checked against the variable space when problems are
        /// searched.
        /// </summary>
        public List<DesignerVariableUsage> Variables { get; set; }

        /// <summary>
        /// The result never depends on the step, variable space or connectors, so later steps gain
        /// no variables from a log point.
        /// </summary>
        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
            => new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());

        /// <summary>
        /// The connector provider and version contexts are not passed on; the synchronous check is
        /// only wrapped as an async sequence.
        /// </summary>
        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider,
                                                                   IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
            => FindProblems(step, variableSpace).ToAsyncEnumerable();

        /// <summary>
        /// Each logged variable that the current variable space cannot resolve gives its own
        /// blocker, so one removed variable means one problem.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindProblems(ImageItem step, IVariableSpace variableSpace)
            => Variables.Where(v => !variableSpace.CanResolve(v))
                        .Select(v => new WorkflowProblem($"Log point is logging a previously removed variable ({v.ToString()}) and needs to be reconfigured", step, null, WorkflowProblemSeverity.Blocker));
    }
}
