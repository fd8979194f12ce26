using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    /// <summary>Tells the scope analysis what the steps of a workflow write (the host knows the steps' configurations).</summary>
    public interface ICanAnalyzeWorkflowSteps
    {
        /// <summary>The variables <paramref name="step"/> writes when it sees <paramref name="variableSpace"/>.</summary>
        ValueTask<IEnumerable<WorkflowVariable>> TryGetOutput(WorkflowStep step, IVariableSpace variableSpace);

        /// <summary>True when the step joins arms and gets the variables of all of them (not only those every arm has).</summary>
        bool ForwardsVariablesFromAllArms(WorkflowStep step);
    }

    /// <summary>Something that analyses which steps use which variables.</summary>
    public interface ICanAnalyzeWorkflowStepVariableUsages
    {
    }

    /// <summary>
    /// Which variables each step of a workflow can see: the variables written on every way to it (on any way, after a
    /// step that forwards all arms), starting from the globals at the entry points and at steps that clear the history.
    /// </summary>
    public class VariableScopeAnalysis
    {
        private readonly Dictionary<WorkflowStep, WorkflowVariableCollection> available = new Dictionary<WorkflowStep, WorkflowVariableCollection>();
        private readonly Dictionary<WorkflowStep, WorkflowVariableCollection> outputs = new Dictionary<WorkflowStep, WorkflowVariableCollection>();

        private VariableScopeAnalysis(WorkflowVariableCollection globals)
        {
            Globals = globals ?? new WorkflowVariableCollection();
            Universe = new WorkflowVariableCollection(Globals);
        }

        public WorkflowVariableCollection Globals { get; }

        /// <summary>Every variable written anywhere in the workflow, and the globals.</summary>
        public WorkflowVariableCollection Universe { get; }

        public static async Task<VariableScopeAnalysis> Make(Workflow workflow, ICanAnalyzeWorkflowSteps analyzer, WorkflowVariableCollection globals)
        {
            var analysis = new VariableScopeAnalysis(globals);
            await analysis.Run(workflow, analyzer).ConfigureAwait(false);
            return analysis;
        }

        private async Task Run(Workflow workflow, ICanAnalyzeWorkflowSteps analyzer)
        {
            var pending = new Queue<WorkflowStep>();
            foreach (var entry in workflow.EntryPoints.Cast<WorkflowStep>().Concat(workflow.AllSteps.Where(s => s.ClearsVariableHistory)))
            {
                if (!available.ContainsKey(entry))
                {
                    available[entry] = new WorkflowVariableCollection(Globals);
                    pending.Enqueue(entry);
                }
            }
            var rounds = 0;
            var limit = 50 * (workflow.AllSteps.Count() + 1);
            while (pending.Count > 0 && rounds++ < limit)
            {
                var step = pending.Dequeue();
                var space = available[step];
                var written = new WorkflowVariableCollection((await analyzer.TryGetOutput(step, space).ConfigureAwait(false)) ?? Enumerable.Empty<WorkflowVariable>());
                outputs[step] = written;
                Universe.AddRange(written.Where(v => !Universe.ContainsVariable(v.Name)));
                var leaving = new WorkflowVariableCollection(space);
                leaving.AddRange(written);
                foreach (var next in step.ConnectedSteps.Distinct())
                {
                    if (next.ClearsVariableHistory)
                    {
                        continue;
                    }
                    WorkflowVariableCollection merged;
                    if (!available.TryGetValue(next, out var before))
                    {
                        merged = leaving;
                    }
                    else if (analyzer.ForwardsVariablesFromAllArms(next))
                    {
                        merged = before.Union(leaving);
                    }
                    else
                    {
                        merged = new WorkflowVariableCollection(before.Where(v => leaving.ContainsVariable(v.Name)));
                    }
                    if (before == null || !SameNames(before, merged))
                    {
                        available[next] = merged;
                        pending.Enqueue(next);
                    }
                }
            }
        }

        private static bool SameNames(WorkflowVariableCollection a, WorkflowVariableCollection b) =>
            a.Count == b.Count && a.All(v => b.ContainsVariable(v.Name));

        /// <summary>The variables <paramref name="step"/> can see (none for a step no way leads to).</summary>
        public WorkflowVariableCollection GetAvailableVariables(WorkflowStep step) =>
            available.TryGetValue(step, out var space) ? space : new WorkflowVariableCollection();

        /// <summary>The variables <paramref name="step"/> writes.</summary>
        public WorkflowVariableCollection GetOutputVariables(WorkflowStep step) =>
            outputs.TryGetValue(step, out var written) ? written : new WorkflowVariableCollection();

        public ValueTask<WorkflowVariableCollection> GetVariableSpace(WorkflowStep step, Workflow workflow) => new ValueTask<WorkflowVariableCollection>(GetAvailableVariables(step));
    }
}
