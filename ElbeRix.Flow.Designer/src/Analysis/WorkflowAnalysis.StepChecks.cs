/*
 * Holds the individual checks of workflow analysis; each one turns a compiled workflow into a
 * lazily yielded sequence of blocker or warning problems. Checks that take a
 * WorkflowCompilationResult inspect that result directly, and the async ones first await
 * GetVariableSpace for an item before analyzing its text expressions or rule collections.
 * FindSubProblems runs any such check on a result and then recursively on the subworkflows it
 * references, sharing one set of version identifiers so each version is visited once per set.
 * Parameterless checks read the instance field compiled instead, and VersionMismatchProblemOrNull
 * reads versionContexts.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>
    /// Used whenever a workflow must be analyzed, e.g. when a workflow is exported, published or run in Studio.
    /// </summary>
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Collects the output variables of every step through the scope analysis for the
        /// workflow's version (the default value when none is set), plus the globals, then compares
        /// each group of same-named variables against its first occurrence.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindVariableTypeChanges(WorkflowCompilationResult workflowCompilationResult)
        {
            // Retrieve all variables that were created on steps (and their output scopes) or that are globals
            var allVariables = workflowCompilationResult.Workflow.AllSteps
                .SelectMany(s => scopeAnalysis[((Executable)workflowCompilationResult.Workflow).Version.GetValueOrDefault()].GetOutputVariables(s))
                .Concat(globals)
                .ToList();

            // Find the names of the variables that appear more than once (i.e. they have been reassigned after the first time)
            var repeatedVaraibleNames = allVariables
                .Where(v => allVariables.Count(v2 => v2.Name == v.Name) > 1)
                .Select(v => v.Name)
                .Distinct();

            // Example: if x appears three times as string, string, int, x is in this list, the int
            // copy differs from the first, and one blocker is produced for x.
            foreach (string name in repeatedVaraibleNames)
            {
                var repeatedVariables = allVariables.Where(v => v.Name == name).ToArray();
                var first = repeatedVariables.First();

                // If at least one variable in the reassigned variables group differs from the first
                // defined variable, report the problem
                var firstChangedVariable = repeatedVariables.FirstOrDefault(v => !WorkflowVariable.AreVariablesEqual(v, first));
                // Only the first differing variable is used, so each name yields at most one
                // blocker however many reassignments differ.
                if (firstChangedVariable != null)
                {
                    // If variable assigned second time is complex (retains list or lookup), check if we can return a more
                    // specific message to user like "complex variable Y has z of type other than string" (ie. we want to tell user
                    // which position has the differentiating variable).
                    if (first.IsComplex() && firstChangedVariable.IsComplex())
                    {
                        // Both sides are complex here, so the message can name where their
                        // contents first differ; the changed variable is passed first and the
                        // original second.
                        string sdifferenceMsg = WorkflowVariable.ComplexContentFirstDifference(
                            firstChangedVariable as ComplexVariable, first as ComplexVariable
                        );

                        yield return WorkflowProblem.Blocker($"Variable {name} is reassigned with a different type (i.e. {sdifferenceMsg}).", variableName: name);
                    }
                    else
                        yield return WorkflowProblem.Blocker($"Variable {name} is reassigned with a different type.", variableName: name);
                }
            }
        }

        /// <summary>
        /// Only the first split or join item found is reported, so at most one blocker comes out
        /// even when several exist.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindSubSplitAndJoinProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            ImageItem splitOrJoinItem = workflowCompilationResult.CompiledImageItems
                .FirstOrDefault(item => item is SplitTaskItem || item is JoinTaskItem);
            if (splitOrJoinItem != null)
            {
                yield return WorkflowProblem.Blocker($"Subworkflow cannot contain split or join step items.", splitOrJoinItem);
            }
        }

        /// <summary>
        /// For each user task item, awaits its variable space, then analyzes the "ExitPriority"
        /// parameter of every outbound arrow tagged with a UserStepExitConfiguration against that
        /// space, flattening all problems into one sequence. Arrows with other tags are skipped.
        /// </summary>
        private IAsyncEnumerable<WorkflowProblem> FindUserStepExitProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return workflowCompilationResult
                .CompiledImageItems
                .OfType<UserTaskItem>().ToAsyncEnumerable()
                .SelectAwait(async u => (Item: u, VariableSpace: await GetVariableSpace(u))) // Project to tuple with variable space
                .SelectMany(u => 
                    u.Item.OutboundConnections
                        .Select(c => c.Arrow.Tag)
                        .OfType<UserStepExitConfiguration>().ToAsyncEnumerable()
                        .SelectMany(configuration =>
                            new VariableReference(u.Item, nameof(UserTaskItem.Exits))
                                .AnalyzeTextExpressionUsage(configuration.Parameters["ExitPriority"], u.VariableSpace)));
        }

        /// <summary>
        /// Same pattern as the user exit check, but over every compiled item: each sequence arrow
        /// carrying a swimlane switch configuration has its new swimlane perspective expression
        /// analyzed against the source item's variable space. The space is awaited for every item,
        /// including those without such arrows.
        /// </summary>
        private IAsyncEnumerable<WorkflowProblem> FindSwimlaneSwitchProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return workflowCompilationResult.CompiledImageItems
                .ToAsyncEnumerable()
                .SelectAwait(async i => (Item: i, VariableSpace: await GetVariableSpace(i)))
                .SelectMany(i => i.Item.OutboundConnections
                    .Select(c => c.Arrow)
                    .OfType<SequenceArrow>()
                    .Where(c => c.SwimlaneSwitchConfigOrNull != null)
                    .Select(c => c.SwimlaneSwitchConfigOrNull)
                    .ToAsyncEnumerable()
                    .SelectMany(s =>
                        new VariableReference(i.Item, nameof(ImageItem.SwimlaneSwitch))
                            .AnalyzeTextExpressionUsage(s.Parameters[SequenceArrowPresenter.NewSwimlanePerspectiveParameterName], i.VariableSpace)));
        }

        private static IEnumerable<WorkflowProblem> FindUnspecifiedDecisions(WorkflowCompilationResult workflowCompilationResult)
        {
            // For every decision step, check that there are at most one exit condition that is not specified (i.e.
            // will always apply and thus render all other exit conditions invalid).
            foreach (DecisionTaskItem decisionStep in workflowCompilationResult.CompiledImageItems.OfType<DecisionTaskItem>())
            {
                // An arrow counts as unconditioned when its tag is not a FlowRuleCollection or is
                // an empty one. Example: exits with rules, with an empty collection and with a
                // null tag give a count of 2, so the step is blocked.
                int undefinedExitCount = decisionStep.OutboundConnections.Select(outcon => outcon.Arrow).OfType<SequenceArrow>().Select(sa => sa.Tag).Count(t => (t as FlowRuleCollection)?.IsEmpty ?? true);
                if (undefinedExitCount >= 2)
                {
                    yield return WorkflowProblem.Blocker("There can only be one outgoing route with no conditions defined", decisionStep);
                }
            }
        }

        private static IEnumerable<WorkflowProblem> FindUserStepProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            IEnumerable<UserTaskItem> userSteps = workflowCompilationResult.CompiledImageItems.OfType<UserTaskItem>();

            foreach (var userTask in userSteps)
            {
                // Exits without a UserStepExitConfiguration tag are treated as priority 1, so an
                // unconfigured exit collides with a configured priority 1 exit.
                var prios = userTask.OutboundConnections
                    .Select(c => c.Arrow.Tag as UserStepExitConfiguration)
                    .Select(c => c?.Priority ?? 1).ToArray();

                // Only configured exits can be default; untagged arrows are never counted here.
                if (userTask.OutboundConnections
                    .Select(c => c.Arrow.Tag as UserStepExitConfiguration)
                    .Count(c => c != null && c.IsDefault) > 1)
                {
                    yield return WorkflowProblem.Blocker($"User step has several exits marked as 'Default'. Only one default exit is allowed!", userTask);
                }

                // One warning per user step, however many priorities are duplicated.
                if (prios.Any(p => prios.Count(x => x == p) > 1))
                {
                    yield return WorkflowProblem.Warning($"User step has several exits with same priority.", userTask);
                }
            }
        }

        /// <summary>
        /// For each decision item, every FlowRuleCollection on its outbound arrows is checked for
        /// variable usage against the decision's own awaited variable space.
        /// </summary>
        private IAsyncEnumerable<WorkflowProblem> FindDecisionStepProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return workflowCompilationResult.CompiledImageItems
                .OfType<DecisionTaskItem>()
                .ToAsyncEnumerable()
                .SelectAwait(async d => (Item: d, VariableSpace: await GetVariableSpace(d)))
                .SelectMany(d => d.Item.OutboundConnections.Select(c => c.Arrow.Tag)
                    .OfType<FlowRuleCollection>().ToAsyncEnumerable()
                    .SelectMany(ruleCollection => new VariableReference(d.Item, nameof(DecisionTaskItem.Rules)).AnalyzeFlowRuleCollectionUsage(ruleCollection, d.VariableSpace)));
        }

        /// <summary>
        /// Works on the compiled analysis steps rather than canvas items; the problem is attached
        /// to the canvas item found through the reverse source mapping.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindInvalidParallelities()
        {
            // For every Analysis step, check that its incoming arrows either all disable parallelity, or all allow it
            foreach (AnalysisStep step in compiled.Workflow.AllSteps.OfType<AnalysisStep>())
            {
                AnalysisStepConnection[] connections = step.IncomingConnections().OfType<AnalysisStepConnection>().ToArray();

                // With zero or one incoming connection there is nothing to disagree, so such steps
                // are skipped.
                if (connections.Length > 1)
                {
                    // Comparing every connection with the first is enough: any mismatch means not
                    // all are equal.
                    if (connections.Any(c => c.Parallelity != connections[0].Parallelity))
                    {
                        yield return WorkflowProblem.Blocker(
                            $"All incoming arrows do not have the same parallelity.",
                            compiled.GetReverseSourceMappingOrNull(step));
                    }
                }
            }
        }

        private IEnumerable<WorkflowProblem> FindSplitStepProblems()
        {
            // The method group binds to the static per-item overload, since only that one fits a
            // function from SplitTaskItem to problems.
            return compiled.CompiledImageItems.OfType<SplitTaskItem>().SelectMany(FindSplitStepProblems);
        }

        private IEnumerable<WorkflowProblem> FindJoinStepProblems()
        {
            return compiled.CompiledImageItems.OfType<JoinTaskItem>().SelectMany(FindJoinStepProblems);
        }

        private static IEnumerable<WorkflowProblem> FindSplitStepProblems(SplitTaskItem item)
        {
            // Zero or one arrow back into the split's own swimlane is fine; two or more give a
            // blocker.
            if (item.OutboundConnections.Count(c => c.TargetSwimlane == item.ParentSwimlane) > 1)
            {
                yield return WorkflowProblem.Blocker($"A split item cannot have two outgoing arrows targeting its own swimlane.", item);
            }
        }

        private static IEnumerable<WorkflowProblem> FindJoinStepProblems(JoinTaskItem item)
        {
            // Exactly one incoming arrow must come from the join's own swimlane; zero and two are
            // both reported.
            if (item.InboundConnections.Count(c => c.SourceSwimlane == item.ParentSwimlane) != 1)
            {
                yield return WorkflowProblem.Blocker($"A join item must have one incoming arrow from the same swimlane.", item);
            }
        }

        /// <summary>
        /// Yields the finder's problems for start first, then descends into each referenced step's
        /// subworkflow. checkedVersions is mutated and shared through the recursion, so a version
        /// referenced by several steps, or reached again through a cycle, is checked only once.
        /// </summary>
        private static async IAsyncEnumerable<WorkflowProblem> FindSubProblems(Func<WorkflowCompilationResult, IAsyncEnumerable<WorkflowProblem>> problemFinderFunc, WorkflowCompilationResult start, ISet<Guid> checkedVersions, bool skipFirstLevel = false)
        {
            await foreach (WorkflowProblem p in problemFinderFunc.Invoke(start))
            {
                yield return p;
            }

            // Without referenced steps the walk ends after this level's own problems.
            if (start.ReferencedStepNodes == null)
            {
                yield break;
            }

            foreach (IStep sr in start.ReferencedStepNodes.OfType<IStep>())
            {
                Guid svid = sr.SubworkflowIdentifier;
                // The subworkflow identifier wins; when it is empty, the step's VersionIdentifier
                // is used if the step is an ISubworkflowStep, otherwise the empty value, which is
                // skipped below.
                Guid versionIdentifier = svid == Guid.Empty ? (sr as ISubworkflowStep)?.VersionIdentifier ?? Guid.Empty : svid;

                if (versionIdentifier != Guid.Empty && !checkedVersions.Contains(versionIdentifier))
                {
                    // Marking the version before recursing is what stops a cycle from coming back
                    // to it.
                    checkedVersions.Add(versionIdentifier);

                    // Subworkflows is expected to hold a compilation result for every referenced
                    // version.
                    WorkflowCompilationResult subCompiled = start.Subworkflows[versionIdentifier];
                    await foreach (WorkflowProblem p in FindSubProblems(problemFinderFunc, subCompiled, checkedVersions))
                    {
                        yield return p;
                    }
                }
            }
        }

        private static IAsyncEnumerable<WorkflowProblem> FindSubProblems(Func<WorkflowCompilationResult, IEnumerable<WorkflowProblem>> problemFinderFunc, WorkflowCompilationResult start, ISet<Guid> checkedVersions, bool skipFirstLevel = false)
        {
            // Adapts a synchronous finder by wrapping its sequence as async, so both kinds share
            // the one recursive walk.
            return FindSubProblems(s => problemFinderFunc.Invoke(s).ToAsyncEnumerable(), start, checkedVersions, skipFirstLevel);
        }

        /// <summary>
        /// For each subworkflow step, compares its parameter mapping targets by name with the
        /// subworkflow's input and input-output parameters and reports the inputs left unmapped;
        /// types and sources are not checked.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindWorkflowHeaderProblems()
        {
            foreach (var svModelPair in compiled.ReferencedStepNodes.OfType<ISubworkflowStep>().Select(x => Tuple.Create(x, compiled.Subworkflows[x.VersionIdentifier])))
            {
                ISubworkflowStep subItemStep = svModelPair.Item1;
                FlowAnalysisModel subModel = svModelPair.Item2.AnalyzedWorkflow;

                var subParams = subModel.Root.Workflow.Parameters;

                // Verify expected input mappings:
                // for all ops its expecting, presently parameter names are verified only

                var inputMappings = from m in subItemStep.ParameterMapping
                                    join p in subParams on m.Target equals p.Name
                                    where p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput
                                    select new
                                    {
                                        m.Source,
                                        m.Target,
                                        p.Direction,
                                    };

                // Output-only parameters need no mapping, so they are left out of the required
                // set.
                var allSubInputParams = from p in subParams
                                        where p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput
                                        select p.Name;

                // Example: inputs A and B, output C, and mapping targets A and Z give missing B; Z
                // matches no parameter, drops out in the join and is not reported.
                var missingInputParams = from p in allSubInputParams
                                         where inputMappings.All(m => m.Target != p)
                                         select p;

                if (missingInputParams.Any())
                    yield return WorkflowProblem.Blocker("Subworkflow expects parameters: " + string.Join(", ", missingInputParams) + ". Print 'Details' worksheet for subworkflow parameter list.", subItemStep);
            }
        }

        /// <summary>
        /// Returns at most one problem, checked in order: missing beats not-latest, which beats
        /// uncommitted. An empty identifier means no linked version and gives no problem.
        /// </summary>
        private WorkflowProblem VersionMismatchProblemOrNull(ImageItem item, Guid versionIdentifier)
        {
            if (versionIdentifier == Guid.Empty)
            {
                return null;
            }

            // First needs a context for every non-empty identifier passed in and throws
            // InvalidOperationException otherwise.
            VersionDependencyAnalysisContext context = versionContexts.First(vc => vc.Key == versionIdentifier).Value;
            if (context.IsMissing)
            {
                return WorkflowProblem.Blocker("Included item does not exist.", item);
            }

            if (!context.IsLatestVersion)
            {
                return WorkflowProblem.Warning("Item is not linked to the latest version.", item);
            }

            if (!context.IsCommitted)
            {
                // An uncommitted version is still a warning, but it is flagged as an invalid
                // state, unlike the outdated-version warning.
                return new WorkflowProblem("Version is not committed.", item, severity: WorkflowProblemSeverity.Warning, isInvalidState: true);
            }

            return null;
        }

        /// <summary>
        /// Split, decision and user steps may branch, so they are skipped; every other item with
        /// more than one outgoing sequence arrow gets a warning, while other arrow kinds are not
        /// counted.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindSingleConnectionStepProblems()
        {
            foreach (ImageItem item in compiled.CompiledImageItems)
            {
                if (item is SplitTaskItem || item is DecisionTaskItem || item is UserTaskItem)
                { continue; }

                if (item.OutboundConnections.Count(c => c.Arrow is SequenceArrow) > 1)
                {
                    yield return WorkflowProblem.Warning($"Step '{item.TextLabelItemText}' is a single connection step but has more than one output", item);
                }
            }
        }
    }
}
