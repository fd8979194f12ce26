/*
 * Gathers the problems of a compiled workflow and its nested sub-workflows and included workflows,
 * and adds two checks of its own: items that mix reads and writes inside an open loop, and step
 * variables that are read where no assignment covers them. For the missing-variable check it
 * records every step-variable usage with a distance, taken from step and end positions, using
 * iterators over the client sub-workflows and included workflows. During that collection the
 * settings on DependencyCollector.Instance are overwritten and then restored in a finally block.
 * Recursion shares one checkedVersions set, so each included workflow version is examined at most
 * once per traversal.
 */
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.ModuleDefinitions;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.ModuleLibrary.StepVariables;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>
    /// Analysis of a <see cref="Workflow"/>.
    /// </summary>
    partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Finds all the problems in a <see cref="WorkflowCompilationResult"/>.
        /// </summary>
        /// <param name="problemFinderFunc"></param>
        /// <param name="start">The workflow to analyze.</param>
        /// <param name="checkedVersions">To avoid re-examining the same sub-workflow repeatedly.</param>
        /// <param name="skipFirstLevel">Only find sub problems.</param>
        public async IAsyncEnumerable<WorkflowProblem> FindProblems(Func<WorkflowCompilationResult, IAsyncEnumerable<WorkflowProblem>> problemFinderFunc, WorkflowCompilationResult start, ISet<Guid> checkedVersions, bool skipFirstLevel)
        {
            // With skipFirstLevel set, problemFinderFunc is not run on start itself, but the loop
            // and missing-variable checks below still run on it.
            var allProblems = skipFirstLevel ? new List<WorkflowProblem>() : await problemFinderFunc(start).ToListAsync();
            // Recursively find problems in sub workflows.
            foreach (var p in await CheckLoopedModules(start))
                allProblems.Add(p);
            // Only the top level gets this check; FindSubProblems does not run it or
            // CheckLoopedModules for nested results.
            await foreach (var p in CheckForMissingStepVariables(start))
                allProblems.Add(p);
            // Sub results are always recursed into, with no checkedVersions test, and their own
            // first level is included (skipFirstLevel false).
            foreach (var subResult in start.SubResults)
                allProblems.AddRange(await FindSubProblems(problemFinderFunc, subResult, checkedVersions, false).ToListAsync());
            foreach (var kvp in start.IncludedMappings)
            {
                // A version already in the set is skipped entirely, so an included workflow
                // reached through several mappings reports its problems only once, attached to the
                // first mapping visited.
                if (checkedVersions.Contains(kvp.Value.Workflow.Version))
                    continue;
                foreach (var p in await FindSubProblems(problemFinderFunc, kvp.Value, checkedVersions, false).ToListAsync())
                {
                    // Links the nested problem to the item in this workflow that includes the
                    // nested workflow.
                    p.AttachToIncludedWorkflowItem(kvp.Key);
                    allProblems.Add(p);
                }
                // The version is recorded only after its subtree has been searched.
                checkedVersions.Add(kvp.Value.Workflow.Version);
            }
            foreach (var kvp in start.IncludedMappings)
            {
                // A second pass also links problems that reached allProblems by another route,
                // such as sub results, whenever their WorkflowVersion matches an included
                // workflow's version.
                foreach (var problem in allProblems.Where(p => p.WorkflowVersion == kvp.Value.Workflow.Version))
                    problem.AttachToIncludedWorkflowItem(kvp.Key);
            }
            // Every check is awaited and buffered before the first problem is yielded.
            foreach (var p in allProblems)
                yield return p;
        }

        /// <summary>
        /// Reports a blocker for each MachineTaskItem or IncludedWorkflowItem with a null
        /// Configuration, then the step-configuration problems of items that have a step
        /// configuration.
        /// </summary>
        private async IAsyncEnumerable<WorkflowProblem> FindConfigurationProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            var missingConfigurations = workflowCompilationResult.CompiledImageItems
                .Where(i => (i is MachineTaskItem machineTaskItem && machineTaskItem.Configuration == null) || (i is IncludedWorkflowItem includedWorkflowItem && includedWorkflowItem.Configuration == null))
                .Select(i => WorkflowProblem.Blocker("Missing configuration.", i));
            // This set is awaited in full before anything is yielded. The missing-configuration
            // blockers come first.
            var stepConfigurationProblems = await workflowCompilationResult.CompiledImageItems
                .Where(i => i.HasStepConfiguration())
                .SelectManyAsyncParallel(FindStepConfigurationProblems);
            foreach (var problem in missingConfigurations)
                yield return problem;
            foreach (var problem in stepConfigurationProblems)
                yield return problem;
        }

        /// <summary>
        /// Walks backward from the bottom of the workflow and flags items inside an open loop whose
        /// compiled variables include an assignment blocker.
        /// </summary>
        private async Task<IEnumerable<WorkflowProblem>> CheckLoopedModules(WorkflowCompilationResult workflowCompilationResult)
        {

            // The walk starts at the last end item, or at CompiledLastItem when that end item is
            // not an IImageItemVisenda.
            var bottomOfWorkflow = FindBottomOfWorkflow(workflowCompilationResult.CompiledEndItems, workflowCompilationResult);
            // With no bottom item, or a bottom item without an Iterator, there is no loop to
            // check.
            if (bottomOfWorkflow?.Iterator == null)
                return Enumerable.Empty<WorkflowProblem>();
            var itemsInLoop = new List<ImageItem>();
            var encounteredLoop = false;
            var currentItem = bottomOfWorkflow;
            while (currentItem != null)
            {
                if (currentItem is LoopModuleItem loopModuleItem)
                {
                    // A closed loop module ends the walk. Items collected before it are kept.
                    if (!loopModuleItem.IsCompiledOpenLoop)
                    {
                        break;
                    }
                    // From the first open loop module onward, that module and every earlier item
                    // are collected. For the chain A, open loop L, B, C, walking from C gives C
                    // and B not collected, then L and A collected.
                    encounteredLoop = true;
                }
                if (encounteredLoop)
                    itemsInLoop.Add(currentItem);
                currentItem = currentItem.CompiledPreviousItem;
            }
            //we have trace back until we reach the end of the loop
            //now check all items for blockers
            return itemsInLoop.Where(i => i.CompiledVariables.Any(cv => cv.IsAssignBlocker)).Select(i => WorkflowProblem.Blocker(Strings.InvalidReadWriteMixModule, i));
        }

        /// <summary>
        /// Reports a blocker for each read of a step variable that no assignment satisfies, as
        /// judged below.
        /// </summary>
        private async IAsyncEnumerable<WorkflowProblem> CheckForMissingStepVariables(WorkflowCompilationResult workflowCompilationResult)
        {
            IDictionary<Variable, ICollection<UsedStepVariable>> usedVariables = await CollectUsedStepVariables(workflowCompilationResult);
            // All usages are flattened and deduplicated by UsedStepVariable's own equality, and
            // only reads are kept.
            var relevantItems = usedVariables.Values
                .SelectMany(v => v)
                .Distinct()
                .Where(v => v.IsRead).ToList();
            foreach (var readVariable in relevantItems)
            {
                // Only assignments of the same Variable key can satisfy this read.
                var assignedVariables = usedVariables[readVariable.Variable].Where(sv => sv.IsAssignment);
                // A read is satisfied when an assignment of the variable sits on the same image
                // item. Otherwise the assignments and the read are grouped by image item, and each
                // group is passed to DetermineCancellingAssignments.
                if (assignedVariables.Any(uv => uv.ImageItem == readVariable.ImageItem) || assignedVariables.Concat(new[] { readVariable }).GroupBy(x => x.ImageItem).Any(g => DetermineCancellingAssignments(g.ToList()).Any()))
                    continue;
                // An array index above 0 selects the message that includes the index.
                if (readVariable.ArrayIndex > 0)
                    yield return WorkflowProblem.Blocker(string.Format(Strings.StepVariableMissingAssignmentArrayIndex, readVariable.Name, readVariable.ArrayIndex), readVariable.ImageItem);
                else
                    yield return WorkflowProblem.Blocker(string.Format(Strings.StepVariableMissingAssignment, readVariable.Name), readVariable.ImageItem);
            }
        }

        /// <summary>
        /// Yields assignments that come before a read with the same array index, where the larger
        /// Distance counts as earlier. Both lists are ordered from the largest Distance down.
        /// </summary>
        internal IEnumerable<UsedStepVariable> DetermineCancellingAssignments(IReadOnlyList<UsedStepVariable> variableUsages)
        {
            var readVariables = variableUsages.Where(v => v.IsRead).OrderByDescending(v => v.Distance).ToArray();
            var assignedVariables = variableUsages.Where(v => v.IsAssignment).OrderByDescending(v => v.Distance);
            foreach (var assignedVariable in assignedVariables)
            {
                // Reset for each assignment. Once true, it stays true for the rest of that
                // assignment's reads.
                var available = false;
                foreach (var readVariable in readVariables)
                {
                    if (assignedVariable.ArrayIndex != readVariable.ArrayIndex)
                        continue;
                    // If this step assigns a value to the variable before we access with read access, we have found enough assignments with matching array index and can return as long as this covers enough read accesses.
                    available = available || assignedVariable.Distance < readVariable.Distance;
                    // For an indexed assignment, a first matching read that the assignment does
                    // not precede ends the whole enumeration, including later assignments.
                    // Example: an assignment at 6 and a read at 4, both index 1.
                    if (assignedVariable.ArrayIndex > 0 && !available)
                        yield break;
                    if (!available)
                        continue;
                    yield return assignedVariable;
                    // An index-0 assignment is yielded at most once. An indexed one is yielded
                    // again for each further matching read.
                    if (assignedVariable.ArrayIndex == 0 && available)
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the usage collection with temporary DependencyCollector settings and returns the
        /// usages keyed by Variable.
        /// </summary>
        private async Task<IDictionary<Variable, ICollection<UsedStepVariable>>> CollectUsedStepVariables(WorkflowCompilationResult workflowCompilationResult)
        {
            // The eight settings are saved here so the finally block can put them back, even when
            // collection throws.
            var dependencyCollector = DependencyCollector.Instance;
            var recursionDepth = dependencyCollector.MaxRecursionDepth;
            var beforeClientSubWorkflowsStep = dependencyCollector.BeforeMasterWorkflowStep;
            var afterClientSubWorkflowsStep = dependencyCollector.AfterMasterWorkflowStep;
            var beforeClientSubWorkflowsEnd = dependencyCollector.BeforeMasterWorkflowEnd;
            var afterClientSubWorkflowsEnd = dependencyCollector.AfterMasterWorkflowEnd;
            var includedWorkflowsDepth = dependencyCollector.MaxIncludedWorkflowsDepth;
            var includedSubWorkflowsStepDepth = dependencyCollector.IncludedSubWorkflowsDepthStep;
            var includedSubWorkflowsEndDepth = dependencyCollector.IncludedSubWorkflowsDepthEnd;
            var usedVariables = new Dictionary<Variable, ICollection<UsedStepVariable>>();
            try
            {
                // Collection starts with zero offsets and step 1.
                await CollectStartEndVariables(workflowCompilationResult, usedVariables, 0, 0, 0, 1);
            }
            finally
            {
                dependencyCollector.MaxRecursionDepth = recursionDepth;
                dependencyCollector.BeforeMasterWorkflowStep = beforeClientSubWorkflowsStep;
                dependencyCollector.AfterMasterWorkflowStep = afterClientSubWorkflowsStep;
                dependencyCollector.BeforeMasterWorkflowEnd = beforeClientSubWorkflowsEnd;
                dependencyCollector.AfterMasterWorkflowEnd = afterClientSubWorkflowsEnd;
                dependencyCollector.MaxIncludedWorkflowsDepth = includedWorkflowsDepth;
                dependencyCollector.IncludedSubWorkflowsDepthStep = includedSubWorkflowsStepDepth;
                dependencyCollector.IncludedSubWorkflowsDepthEnd = includedSubWorkflowsEndDepth;
            }
            return usedVariables;
        }
        /// <summary>
        /// The Client Workflow will never ever read stepvariables and so will ignore array indexes >0
        /// Testing reading variables > then array index run ins error (ot found)
        /// </summary>
        /// <param name="workflowCompilationResult"></param>
        /// <param name="usedStepVariables"></param>
        /// <param name="stepDistance"></param>
        /// <param name="endDistance"></param>
        /// <param name="includedDistance"></param>
        private async Task CollectStartEndVariables(WorkflowCompilationResult workflowCompilationResult, Dictionary<Variable, ICollection<UsedStepVariable>> usedStepVariables, int stepDistance, int endDistance, int includedDistance, int step)
        {
            // With step 1, the Before settings become 2 and 0, the After settings become 0 and 2,
            // the included depth becomes 1 and both sub-workflow depths become 2. The step value
            // never changes through the recursion.
            DependencyCollector.Instance.MaxRecursionDepth = 20;
            DependencyCollector.Instance.BeforeMasterWorkflowStep = step + 1;
            DependencyCollector.Instance.AfterMasterWorkflowStep = step - 1;
            DependencyCollector.Instance.BeforeMasterWorkflowEnd = step - 1;
            DependencyCollector.Instance.AfterMasterWorkflowEnd = step + 1;
            DependencyCollector.Instance.MaxIncludedWorkflowsDepth = step;
            DependencyCollector.Instance.IncludedSubWorkflowsDepthStep = step + 1;
            DependencyCollector.Instance.IncludedSubWorkflowsDepthEnd = step + 1;

            // Distances are offsets: the start item's step position is added to stepDistance and
            // the largest end position among the end items to endDistance. For example, start
            // position 3 and end positions 4 and 7 give stepDistance + 3 and endDistance + 7. An
            // empty CompiledEndItems adds nothing to endDistance.
            await CollectStepsVariablesStartEnd(workflowCompilationResult, usedStepVariables, stepDistance + workflowCompilationResult.CompiledStartItem.StepInfo.Position, endDistance + workflowCompilationResult.CompiledEndItems.Select(i => i.EndInfo.Position).DefaultIfEmpty().Max(), includedDistance);

            // These fixed values are set before the included workflows are walked. Each recursive
            // call sets the step-based values again at its start.
            DependencyCollector.Instance.MaxRecursionDepth = 10;
            DependencyCollector.Instance.BeforeMasterWorkflowStep = -1;
            DependencyCollector.Instance.AfterMasterWorkflowStep = 0;
            DependencyCollector.Instance.BeforeMasterWorkflowEnd = -1;
            DependencyCollector.Instance.AfterMasterWorkflowEnd = 0;
            //never investigiate included workflws again with distance 0
            DependencyCollector.Instance.MaxIncludedWorkflowsDepth = 0;
            DependencyCollector.Instance.IncludedSubWorkflowsDepthStep = 1;
            DependencyCollector.Instance.IncludedSubWorkflowsDepthEnd = 1;
            foreach (var kvp in workflowCompilationResult.IncludedMappings)
            {
                // Both offsets grow by the including item's Position. Step and includedDistance
                // are passed on unchanged.
                await CollectStartEndVariables(kvp.Value, usedStepVariables, stepDistance + kvp.Key.Position, endDistance + kvp.Key.Position, includedDistance, step);
            }
        }

        /// <summary>
        /// Records usages from three sources: the client sub-workflows before and after the start
        /// step, those before and after each end, and the items of the included workflows.
        /// </summary>
        private async Task CollectStepsVariablesStartEnd(WorkflowCompilationResult workflowCompilationResult, Dictionary<Variable, ICollection<UsedStepVariable>> usedStepVariables, int stepDistance, int endDistance, int includedDistance)
        {
            // Every item of a step sub-workflow is recorded at stepDistance plus its step
            // position, including its compiled variables with their array indexes.
            var subWorkflowSkipper = StepLogicModuleSkipper.SingleExecution;
            var subWorkflowIterator = new FromAnalysisIterator(subWorkflowSkipper);
            foreach (var workflow in new[] { GetClientSubWorkflowsBeforeStep(workflowCompilationResult), GetClientSubWorkflowsAfterStep(workflowCompilationResult) })
            {
                foreach (var subWorkflow in workflow)
                {
                    await subWorkflowIterator.Iterate(subWorkflow, async item =>
                     {
                         MergeCombineMultipleVariables(stepDistance + item.StepInfo.Position, usedStepVariables, await GetUsedVariablesForItem(item, item, item.CompiledVariables));
                     });
                }
            }
            var bottomOfWorkflow = FindBottomOfWorkflow(workflowCompilationResult.CompiledEndItems, workflowCompilationResult);
            // End sub-workflows are visited only when a bottom item exists.
            if (bottomOfWorkflow != null)
            {
                foreach (var workflow in new[] { GetClientSubWorkflowsBeforeEnd(workflowCompilationResult), GetClientSubWorkflowsAfterEnd(workflowCompilationResult) })
                {
                    foreach (var endItem in workflowCompilationResult.CompiledEndItems)
                    {
                        foreach (var subWorkflow in workflow)
                        {
                            // A new skipper is built for each pair of end item and sub-workflow,
                            // so iteration depends on the end item being processed.
                            var endSubSkipper = new EndSubWorkflowWithStepTransitionSkipper(endItem, MessageNameComparer.ForCompilationTargets);
                            var endSubIterator = new FromAnalysisIterator(endSubSkipper);
                            await endSubIterator.Iterate(subWorkflow, async item =>
                            {
                                // End-based distances count down: a higher end position gives a
                                // smaller distance. This overload takes usages without array
                                // indexes.
                                MergeCombineMultipleVariables(endDistance - item.EndInfo.Position, usedStepVariables, await GetUsedVariablesForItem(item, item));
                            });
                        }
                    }
                }
            }
            var includedWorkflowSkipper = StepLogicModuleSkipper.IncludedWorkflowUnFolder;
            var includedWorkflowIterator = new FromAnalysisIterator(includedWorkflowSkipper);
            foreach (var kvp in workflowCompilationResult.IncludedMappings)
            {
                await includedWorkflowIterator.Iterate(kvp.Value, async item =>
                {
                    // Each included item is recorded twice. The step-based record is merged first,
                    // so when both records have the same item, Type and ArrayIndex, the step-based
                    // distance is the one kept.
                    MergeCombineMultipleVariables(stepDistance + includedDistance + item.StepInfo.Position, usedStepVariables, await GetUsedVariablesForItem(item, item, item.CompiledVariables));
                    MergeCombineMultipleVariables(endDistance + includedDistance - item.EndInfo.Position, usedStepVariables, await GetUsedVariablesForItem(item, item));
                });
            }
        }

        /// <summary>
        /// Builds usages from the item's compiled variables, with their array indexes and blocker
        /// flags, and from its SubItem's required and descendant variables.
        /// </summary>
        private async Task<IList<UsedStepVariable>> GetUsedVariablesForItem(ImageItem currentItem, ImageItem rootItem, IEnumerable<CompiledVariable> compiledVariables)
        {
            var usedVariables = new List<UsedStepVariable>();
            foreach (var compiledVariable in compiledVariables)
            {
                usedVariables.Add(new UsedStepVariable(compiledVariable.Variable, rootItem, compiledVariable.ArrayIndex, compiledVariable.IsBlocker));
            }
            if (currentItem.SubItem != null)
            {
                var subVariables = await currentItem.SubItem.GetRequiredVariables();
                // Generated step variables are excluded. Calculated ones are also dropped for code
                // module items.
                var rootVariables = subVariables.Variables.Where(v => !(v is GeneratedStepVariable));
                if (currentItem is CodeModuleItem)
                    rootVariables = rootVariables.Where(v => !(v is CalculatedStepVariable));
                // The blocker argument is the count from CountItemVariablesThatCanBlock for that
                // variable.
                usedVariables.AddRange(rootVariables.Select(v => new UsedStepVariable(v.Variable, rootItem, v.StepArrayIndex, subVariables.CountItemVariablesThatCanBlock(v))));
                // Each descendant variable becomes one usage holding a further usage for each of
                // its step array indexes.
                usedVariables.AddRange(currentItem.SubItem.SubVariables.DescendantVariables.Where(sdd => !(sdd.Variable is GeneratedStepVariable)).Select(sdd => new UsedStepVariable(sdd.Variable, rootItem, sdd.StepArrayIndexes.Select(i => new UsedStepVariable(sdd.Variable, rootItem, i)))));
            }
            return usedVariables;
        }

        /// <summary>
        /// End-side variant: the SubItem's requirements use IgnoreItemRequirements and array index
        /// 0, and the compiled variables are added without their indexes.
        /// </summary>
        private async Task<IList<UsedStepVariable>> GetUsedVariablesForItem(ImageItem currentItem, ImageItem rootItem)
        {
            var usedVariables = new List<UsedStepVariable>();
            if (currentItem.SubItem != null)
            {
                var subVariables = await currentItem.SubItem.GetRequiredVariables();
                var rootVariables = subVariables.IgnoreItemRequirements().Variables.Where(v => !(v is GeneratedStepVariable));
                if (currentItem is CodeModuleItem)
                    rootVariables = rootVariables.Where(v => !(v is CalculatedStepVariable));
                usedVariables.AddRange(rootVariables.Select(v => new UsedStepVariable(v.Variable, rootItem, 0)));
            }
            usedVariables.AddRange(currentItem.CompiledVariables.Select(v => new UsedStepVariable(v.Variable, rootItem, v.IsBlocker)));
            return usedVariables;
        }

        /// <summary>
        /// Every incoming usage gets this distance, even one then dropped as a duplicate. A usage
        /// matching a stored one on ImageItem, Type and ArrayIndex is discarded, so the first
        /// distance recorded wins.
        /// </summary>
        private void MergeCombineMultipleVariables(int distance, Dictionary<Variable, ICollection<UsedStepVariable>> usedStepVariables, IEnumerable<UsedStepVariable> usedVariables)
        {
            foreach (var uv in usedVariables)
            {
                uv.Distance = distance;
                if (usedStepVariables.ContainsKey(uv.Variable))
                {
                    if (usedStepVariables[uv.Variable].Any(v => v.ImageItem == uv.ImageItem && v.Type == uv.Type && v.ArrayIndex == uv.ArrayIndex))
                        continue;
                    usedStepVariables[uv.Variable].Add(uv);
                }
                else
                    usedStepVariables[uv.Variable] = new List<UsedStepVariable>() { uv };
            }
        }

        /// <summary>
        /// Can return null when there is no suitable end item and CompiledLastItem is null.
        /// </summary>
        private static IImageItemVisenda FindBottomOfWorkflow(IEnumerable<EndItem> endItems, WorkflowCompilationResult workflowCompilationResult) => endItems.LastOrDefault() as IImageItemVisenda ?? workflowCompilationResult.CompiledLastItem;

        /// <summary>
        /// The client sub-workflows attached before and after the start item's step.
        /// </summary>
        private IEnumerable<WorkflowCompilationResult> GetClientSubWorkflowsBeforeStep(WorkflowCompilationResult mainWorkflowCompilationResult) => mainWorkflowCompilationResult.CompiledStartItem.StepInfo.BeforeSteps;
        private IEnumerable<WorkflowCompilationResult> GetClientSubWorkflowsAfterStep(WorkflowCompilationResult mainWorkflowCompilationResult) => mainWorkflowCompilationResult.CompiledStartItem.StepInfo.AfterSteps;

        /// <summary>
        /// End infos with a null BeforeSteps list are skipped. The rest are combined into one
        /// sequence.
        /// </summary>
        private IEnumerable<WorkflowCompilationResult> GetClientSubWorkflowsBeforeEnd(WorkflowCompilationResult mainWorkflowCompilationResult) => mainWorkflowCompilationResult.CompiledEndItems.Select(ei => ei.EndInfo).Where(e => e.BeforeSteps != null).Join(e => e.BeforeSteps.ToArray());

        /// <summary>
        /// Same as the previous helper, for AfterSteps.
        /// </summary>
        private IEnumerable<WorkflowCompilationResult> GetClientSubWorkflowsAfterEnd(WorkflowCompilationResult mainWorkflowCompilationResult) => mainWorkflowCompilationResult.CompiledEndItems.Select(ei => ei.EndInfo).Where(e => e.AfterSteps != null).Join(e => e.AfterSteps.ToArray());

        /// <summary>
        /// Mirrors the recursion in FindProblems without the loop and missing-variable checks, and
        /// records each included version in the shared checkedVersions set after searching it.
        /// </summary>
        private static async IAsyncEnumerable<WorkflowProblem> FindSubProblems(Func<WorkflowCompilationResult, IAsyncEnumerable<WorkflowProblem>> problemFinderFunc, WorkflowCompilationResult start, ISet<Guid> checkedVersions, bool skipFirstLevel)
        {
            List<WorkflowProblem> allProblems;
            try
            {
                allProblems = skipFirstLevel ? new List<WorkflowProblem>() : await problemFinderFunc(start).ToListAsync();
                foreach (var subResult in start.SubResults)
                    allProblems.AddRange(await FindSubProblems(problemFinderFunc, subResult, checkedVersions, false).ToListAsync());
                foreach (var kvp in start.IncludedMappings)
                {
                    if (checkedVersions.Contains(kvp.Value.Workflow.Version))
                        continue;
                    foreach (var p in await FindSubProblems(problemFinderFunc, kvp.Value, checkedVersions, false).ToListAsync())
                    {
                        p.AttachToIncludedWorkflowItem(kvp.Key);
                        allProblems.Add(p);
                    }
                    checkedVersions.Add(kvp.Value.Workflow.Version);
                }
                foreach (var kvp in start.IncludedMappings)
                {
                    foreach (var problem in allProblems.Where(p => p.WorkflowVersion == kvp.Value.Workflow.Version))
                        problem.AttachToIncludedWorkflowItem(kvp.Key);
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces everything gathered at this level with one blocker
                // holding the message and no image item. Nested calls catch their own exceptions,
                // so a failure stays inside its subtree. The cast gives the null its ImageItem
                // type.
                allProblems = new List<WorkflowProblem>(new[] { WorkflowProblem.Blocker(ex.Message, (ImageItem)null) });
            }
            foreach (var p in allProblems)
                yield return p;
        }
    }
}
