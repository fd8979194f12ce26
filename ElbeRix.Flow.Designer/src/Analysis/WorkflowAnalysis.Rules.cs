using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>How a public variable's reference stands against the variables of the workflow.</summary>
    public enum PublicVariableReferenceState
    {
        Missing,
        Unnamed
    }

    /// <summary>A public variable whose reference does not resolve.</summary>
    public class PublicVariableReferenceProblem : WorkflowProblem
    {
        public PublicVariableReferenceProblem(string text, PublicVariableReferenceState state)
            : base(text, null, null, WorkflowProblemSeverity.Blocker)
        {
            State = state;
        }

        public PublicVariableReferenceState State { get; }
    }

    internal partial class WorkflowAnalysis
    {
        /// <summary>A suitcase step must name the suitcase (version) it opens.</summary>
        private static IEnumerable<WorkflowProblem> FindNonExpectedSuitcaseTypeProblems(WorkflowCompilationResult result)
            => result.CompiledImageItems.OfType<SuitcaseItem>()
                .Where(s => s.Configuration == null || s.Configuration.VersionIdentifier == Guid.Empty)
                .Select(s => WorkflowProblem.Blocker("No suitcase is selected.", s));

        /// <summary>Variables a step creates that no step uses (and that are not returned) are reported as warnings.</summary>
        private IEnumerable<WorkflowProblem> FindUnusedVariablesProblems(WorkflowCompilationResult result)
        {
            var used = new HashSet<string>(usedVariablesPerStep.Values.SelectMany(v => v), StringComparer.OrdinalIgnoreCase);
            var returned = new HashSet<string>(result.ReturnVariableNames ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            if (used.Count == 0)
            {
                yield break;
            }

            foreach (var step in result.Workflow.AllSteps)
            {
                var item = result.GetReverseSourceMappingOrNull(step);
                if (item == null)
                {
                    continue;
                }

                foreach (var variable in GetScopeAnalysis(step).GetOutputVariables(step).Where(v => !used.Contains(v.Name) && !returned.Contains(v.Name)))
                {
                    yield return WorkflowProblem.Warning($"Variable '{variable.Name}' is never used.", item, variable.Name, variableName: variable.Name);
                }
            }
        }

        /// <summary>Steps that need settings but have none.</summary>
        private static IEnumerable<WorkflowProblem> FindStepProperties(WorkflowCompilationResult result)
            => result.CompiledImageItems
                .Where(i => (i is UserTaskItem || i is MachineTaskItem || i is DecisionTaskItem == false && i is AssertTaskItem) && i.Tag == null)
                .Select(i => WorkflowProblem.Warning($"Step '{i.TextLabelItemText}' is not configured.", i));

        /// <summary>Arrows of the workflow that lead to a step that is not part of it.</summary>
        private static IEnumerable<WorkflowProblem> FindNonexistentStepProblems(WorkflowCompilationResult result)
        {
            var items = new HashSet<ImageItem>(result.CompiledImageItems);
            return result.CompiledImageItems
                .SelectMany(i => i.OutboundConnections.Select(c => (Item: i, Target: c.Arrow.TargetItem as ImageItem)))
                .Where(c => c.Target != null && !items.Contains(c.Target) && !c.Target.Disabled)
                .Select(c => WorkflowProblem.Blocker($"Step '{c.Item.TextLabelItemText}' leads to a step that is not part of the workflow.", c.Item));
        }

        /// <summary>Steps of the workflow that compiled into nothing (only the start, the end and labels may).</summary>
        private static IEnumerable<WorkflowProblem> FindCompilationProblems(WorkflowCompilationResult result)
            => result.CompiledImageItems
                .Where(i => !(i is InitialStepItem) && !(i is TerminateTaskItem) && !result.GetSourceMappings(i).Any() && !result.SubResultsMapping.ContainsKey(i) && !result.IncludedMappings.ContainsKey(i))
                .Select(i => WorkflowProblem.Blocker($"Step '{i.TextLabelItemText}' could not be compiled.", i));

        /// <summary>Disabled steps that the flow still runs into.</summary>
        private static IEnumerable<WorkflowProblem> FindUnusableItemProblems(WorkflowCompilationResult result)
            => result.CompiledImageItems.Where(i => i.Disabled)
                .Select(i => WorkflowProblem.Blocker($"Step '{i.TextLabelItemText}' is disabled but part of the flow.", i));

        /// <summary>Swim lanes of a user workflow whose steps run, but which no role may work in.</summary>
        private static IEnumerable<WorkflowProblem> FindInvalidSwimlaneGlobalProblems(WorkflowCompilationResult result)
            => result.CompiledImageItems
                .Where(i => i.ParentSwimlane != null && i.ParentSwimlane.SwimlaneMode != Canvas.Swimlanes.SwimlaneMode.Machine && !(i.ParentSwimlane.Roles?.Any() ?? false) && i is UserTaskItem)
                .GroupBy(i => i.ParentSwimlane)
                .Select(g => WorkflowProblem.Warning($"Swim lane '{g.Key.Name}' has no roles, so nobody is given its steps.", g.First()));

        /// <summary>Sequence arrows that start at a step but lead nowhere.</summary>
        private static IEnumerable<WorkflowProblem> FindDeadEndArrows(WorkflowCompilationResult result)
            => result.CompiledImageItems
                .Where(i => i.OutboundConnections.Any(c => c.Arrow is SequenceArrow && c.Arrow.TargetItem == null))
                .Select(i => WorkflowProblem.Blocker($"An arrow from step '{i.TextLabelItemText}' leads nowhere.", i));

        /// <summary>Public variables whose name is missing or whose source the workflow does not have.</summary>
        private IEnumerable<PublicVariableReferenceProblem> FindBrokenPublicVariableReferences(WorkflowHeader header, WorkflowCompilationResult result)
        {
            var universe = DefaultUniverse;
            foreach (var definition in publicVariables)
            {
                if (string.IsNullOrWhiteSpace(definition.Name))
                {
                    yield return new PublicVariableReferenceProblem("A public variable has no name.", PublicVariableReferenceState.Unnamed);
                }
                else if (string.IsNullOrWhiteSpace(definition.SourcePath) || !universe.CanResolve(VariableUsage.Parse(definition.SourcePath)))
                {
                    yield return new PublicVariableReferenceProblem($"Public variable '{definition.Name}' refers to '{definition.SourcePath}', which the workflow does not have.", PublicVariableReferenceState.Missing);
                }
            }
        }

        /// <summary>The checks that need the steps' variable spaces: each step's own configuration check.</summary>
        private async Task<IEnumerable<WorkflowProblem>> FindAsyncProblems()
        {
            var problems = new List<WorkflowProblem>();
            foreach (var item in compiled.CompiledImageItems.Where(i => i.GetStepConfigurationOrNull() != null))
            {
                problems.AddRange(await InvestigateProblemsAsync(item));
            }

            return problems;
        }
    }

    internal static class AnalysisTraversalExtensions
    {
        /// <summary>Each group turned into a result, in group order.</summary>
        public static IEnumerable<TResult> GroupSelect<TKey, TElement, TResult>(this IEnumerable<IGrouping<TKey, TElement>> groups, Func<IGrouping<TKey, TElement>, TResult> selector)
            => groups.Select(selector);

        /// <summary>Every item reached from the item along arrows of the given kind (each once, nearest first).</summary>
        public static IEnumerable<ConnectableItem> GetAllDownstreamItems<TArrow>(this ConnectableItem item) where TArrow : ArrowItem
        {
            var seen = new HashSet<ConnectableItem> { item };
            var queue = new Queue<ConnectableItem>(new[] { item });
            while (queue.Count > 0)
            {
                foreach (var next in queue.Dequeue().OutboundConnections.Where(c => c.Arrow is TArrow).Select(c => c.Arrow.TargetItem).Where(t => t != null && seen.Add(t)))
                {
                    queue.Enqueue(next);
                    yield return next;
                }
            }
        }
    }
}
