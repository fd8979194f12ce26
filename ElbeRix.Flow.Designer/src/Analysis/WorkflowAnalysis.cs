/*
 * Builds a variable-scope analysis for a designer workflow and every sub-workflow and included
 * mapping reachable from its compilation. It then answers variable questions for the editor and
 * produces a stream of problems for it. MakeAnalysis compiles the workflow for analysis and
 * analyses the main version first. It then recurses through sub results and included mappings,
 * filling one shared dictionary keyed by workflow version and caching each version's complex
 * variables on its initial step item. Instance queries look up the scope analysis for each
 * compiled step a designer item maps to. When performanceDependencyCheck is set, variable lookups
 * made through GetVariableSpace are recorded per compiled step in usedVariablesPerStep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Designer.Canvas.Extensions;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Filled only through the ListeningVariableSpace returned when performanceDependencyCheck
        /// is true; a name read several times for the same step is stored several times.
        /// </summary>
        private readonly Dictionary<WorkflowStep, List<string>> usedVariablesPerStep = new Dictionary<WorkflowStep, List<string>>();
        private readonly bool performanceDependencyCheck;

        private readonly WorkflowCompilationResult compiled;
        /// <summary>
        /// One entry per distinct workflow version: the main workflow plus each sub-workflow and
        /// included mapping, keyed by the compiled workflow's Version.
        /// </summary>
        private readonly Dictionary<Guid, VariableScopeAnalysis> scopeAnalysis;
        private readonly IConnectorProvider connectorProvider;
        private readonly ServerObjectType workflowType;
        private readonly List<PublicVariableDefinition> publicVariables;
        private readonly WorkflowItemsProvider itemsProvider;
        private readonly string[] returnVariableNames;
        private readonly IVariableSpace globals;
        private readonly IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts;
        private readonly WorkflowHeader workflowHeader;

        private WorkflowAnalysis(IConnectorProvider connectorProvider, WorkflowCompilationResult compiled, Dictionary<Guid, VariableScopeAnalysis> scopeAnalysis, ServerObjectType type, IEnumerable<PublicVariableDefinition> publicVariables, WorkflowItemsProvider itemsProvider, IEnumerable<string> returnVariableNames, IVariableSpace globals, WorkflowHeader workflowHeader, bool performanceDependencyCheck, IDictionary<Guid, VersionDependencyAnalysisContext> versionDependencyAnalysisContexts)
        {
            this.compiled = compiled;
            this.scopeAnalysis = scopeAnalysis;
            this.connectorProvider = connectorProvider;
            this.workflowType = type;
            // A null sequence becomes an empty list, so later code never has to check
            // publicVariables for null.
            this.publicVariables = publicVariables?.ToList() ?? new List<PublicVariableDefinition>();
            this.itemsProvider = itemsProvider;
            // Unlike publicVariables, a null returnVariableNames is not tolerated here; ToArray on
            // null throws.
            this.returnVariableNames = returnVariableNames.ToArray();
            this.globals = globals;
            this.workflowHeader = workflowHeader;
            this.performanceDependencyCheck = performanceDependencyCheck;
            this.versionContexts = versionDependencyAnalysisContexts;
        }

        /// <summary>
        /// Editor-only overload: no items provider, a fresh empty version-context dictionary, and
        /// an empty swimlane sequence when the container has none.
        /// </summary>
        public static ValueTask<WorkflowAnalysis> MakeAnalysis(WorkflowModelControl editor)
            => MakeAnalysis(editor.InitialStepItem,
                editor.ConnectorProvider,
                editor.WorkflowHeader.Properties.Type,
                editor.WorkflowHeader.PublicVariables,
                null,
                editor.ObjectCanvas.SwimlaneContainer.Swimlanes ?? Enumerable.Empty<Swimlane>(),
                editor.GetHeaderFromEditor(),
                new Dictionary<Guid, VersionDependencyAnalysisContext>());


        public static ValueTask<WorkflowAnalysis> MakeAnalysis(WorkflowModelControl editor,
            WorkflowItemsProvider itemsProvider,
            IDictionary<Guid, VersionDependencyAnalysisContext> versionDependencyAnalysisContexts)
            => MakeAnalysis(editor.InitialStepItem,
                editor.ConnectorProvider,
                editor.WorkflowHeader.Properties.Type,
                editor.WorkflowHeader.PublicVariables,
                itemsProvider,
                editor.ObjectCanvas.SwimlaneContainer.Swimlanes ?? Enumerable.Empty<Swimlane>(),
                editor.GetHeaderFromEditor(),
                versionDependencyAnalysisContexts);

        public static async ValueTask<WorkflowAnalysis> MakeAnalysis(InitialStepItem initialStepItem,
            IConnectorProvider connectorProvider,
            ServerObjectType type,
            IEnumerable<PublicVariableDefinition> publicVariables,
            WorkflowItemsProvider itemsProvider,
            IEnumerable<Swimlane> swimlanes,
            WorkflowHeader workflowHeader,
            IDictionary<Guid, VersionDependencyAnalysisContext> versionDependencyAnalysisContexts,
            bool performanceDependencyCheck = false)
        {
            // A header without output variable names yields an empty return-name list.
            var returnVariableNames = workflowHeader?.OutputVariableNames ?? Enumerable.Empty<string>().ToList();
            var globals = CreateGlobals(connectorProvider);
            var swimlaneGlobals = CreateSwimlaneGlobals(swimlanes);
            // Every scope analysis below is built from this one compilation result, including its
            // nested SubResults and IncludedMappings.
            var compiled = WorkflowCompiler.CompileForAnalysis(workflowHeader.VersionId, initialStepItem, itemsProvider, returnVariableNames);
            var scopeAnalysis = new Dictionary<Guid, VariableScopeAnalysis>();

            var mainAnalysis = await VariableScopeAnalysis.Make(compiled.Workflow, new StepAnalyzer(connectorProvider, compiled, swimlaneGlobals), globals);
            // Registered before the recursive passes so that the ContainsKey check in
            // CreateVariableScopeAnalysis skips the main version if it is reached again.
            scopeAnalysis.Add(compiled.Workflow.Version, mainAnalysis);
            // Caches the complex variables of the main universe on the designer's initial step
            // item.
            initialStepItem.CachedGlobalTypeSpace = mainAnalysis.Universe.OfType<ComplexVariable>().ToList();

            // Sub-workflows and included mappings are analysed with the same globals and swimlane
            // globals as the main workflow.
            await CreateVariableScopeAnalysis(connectorProvider, compiled.SubResults, scopeAnalysis, globals, swimlaneGlobals);
            await CreateVariableScopeAnalysis(connectorProvider, compiled.IncludedMappings.Select(kvp => kvp.Value), scopeAnalysis, globals, swimlaneGlobals);

            return new WorkflowAnalysis(connectorProvider, compiled, scopeAnalysis, type, publicVariables, itemsProvider, returnVariableNames, globals, workflowHeader, performanceDependencyCheck, versionDependencyAnalysisContexts);
        }

        public IVariableSpace Globals
            => globals;

        /// <summary>
        /// Depth-first walk over compilation results that adds at most one analysis per workflow
        /// version to the shared dictionary.
        /// </summary>
        private static async ValueTask CreateVariableScopeAnalysis(IConnectorProvider connectorProvider, IEnumerable<WorkflowCompilationResult> workflowCompilationResults, IDictionary<Guid, VariableScopeAnalysis> scopeAnalysis, WorkflowVariableCollection globals, IReadOnlyDictionary<Guid, IVariableSpace> swimlaneGlobals)
        {
            foreach (var compiled in workflowCompilationResults)
            {
                // A version already present is skipped together with its children, so a version
                // referenced from several places is analysed once. Because the entry is added
                // before recursing, a version that refers back to itself stops here.
                if (!scopeAnalysis.ContainsKey(compiled.Workflow.Version))
                {
                    var analysis = await VariableScopeAnalysis.Make(compiled.Workflow, new StepAnalyzer(connectorProvider, compiled, swimlaneGlobals), globals);
                    // First throws if the compiled items hold no InitialStepItem, so each analysed
                    // result is expected to contain one.
                    compiled.CompiledImageItems.OfType<InitialStepItem>().First().CachedGlobalTypeSpace = analysis.Universe.OfType<ComplexVariable>().ToList();
                    scopeAnalysis.Add(compiled.Workflow.Version, analysis);

                    await CreateVariableScopeAnalysis(connectorProvider, compiled.SubResults, scopeAnalysis, globals, swimlaneGlobals);
                    await CreateVariableScopeAnalysis(connectorProvider, compiled.IncludedMappings.Select(kvp => kvp.Value), scopeAnalysis, globals, swimlaneGlobals);
                }
            }
        }

        /// <summary>
        /// Searches only compiled.SubResults, recursively, and not the main workflow, so asking
        /// with the main initial step item throws.
        /// </summary>
        public WorkflowVariableCollection GetReturnVariableSpace(InitialStepItem fromWhichInitialStep)
        {
            var subresult = FindSubResultForInit(compiled.SubResults, fromWhichInitialStep);
            if (subresult == null)
            {
                throw new ProgrammerSanityException("Compilation result doesn't contain the requested subworkflow.");
            }

            // The universe comes from the scope analysis of the sub-workflow's first step. Return
            // names missing from that universe are silently dropped rather than reported.
            var universe = GetScopeAnalysis(subresult.Workflow.AllSteps.First()).Universe;
            return new WorkflowVariableCollection(subresult.ReturnVariableNames.Where(universe.ContainsVariable).Select(universe.GetVariable));
        }

        /// <summary>
        /// A designer item can map to several compiled steps. The result holds only the variables
        /// present in every one of their spaces, then adds outputs of suitcase items in the same
        /// swimlane.
        /// </summary>
        public async ValueTask<IVariableSpace> GetVariableSpace(ImageItem item)
        {
            var compiledSteps = compiled.GetSourceMappings(item).ToList();
            var parentVariables = await WorkflowVariableCollection
                .IntersectAsync(compiledSteps
                    .Select(s => new
                    {
                        Scope = GetScopeAnalysis(s),
                        Step = s
                    })
                    .Where(s => s.Scope != null)
                    .ToAsyncEnumerable()
                    .SelectAwait(s => s.Scope.GetVariableSpace(s.Step, compiled.Workflow)));

            // Only suitcase siblings whose configuration reports HasOutput contribute, each
            // through the variable created by CreateOutput.
            var currentStepVariables = item.SwimlaneSiblings().OfType<SuitcaseItem>().Where(i => i.Configuration?.HasOutput == true).Select(i => i.Configuration.CreateOutput());
            var availableVariables = parentVariables.Chain(new WorkflowVariableCollection(currentStepVariables));

            if (performanceDependencyCheck)
            {
                // Each variable name read through the returned space is recorded against every
                // compiled step of the item. For example, an item compiled into two steps records
                // a read of "x" under both.
                return new ListeningVariableSpace(availableVariables, v => compiledSteps.ForEach(s => SetVariableRequiredByStep(s, v)));
            }
            else
            {
                return availableVariables;
            }
        }

        /// <summary>
        /// Checks all direct children before descending into each child's SubResults in order;
        /// returns null when no result at any depth contains the item.
        /// </summary>
        private WorkflowCompilationResult FindSubResultForInit(IEnumerable<WorkflowCompilationResult> subResults, InitialStepItem fromWhichInitialStep)
        {
            var result = subResults.FirstOrDefault(r => r.CompiledImageItems.Contains(fromWhichInitialStep));

            if (result != null) return result;

            foreach (var subResult in subResults)
            {
                var subSubresult = FindSubResultForInit(subResult.SubResults, fromWhichInitialStep);
                if (subSubresult != null)
                {
                    return subSubresult;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the per-step list on first use, then appends, so repeated names accumulate.
        /// </summary>
        private void SetVariableRequiredByStep(WorkflowStep step, string variableName)
        {
            if (!usedVariablesPerStep.ContainsKey(step))
            {
                usedVariablesPerStep.Add(step, new List<string>());
            }

            usedVariablesPerStep[step].Add(variableName);
        }

        public IEnumerable<ImageItem> GetSourceItems(WorkflowVariable variable)
        {
            // Only steps of the main compiled workflow are checked. Steps whose outputs include
            // the variable's name but have no designer item mapped back are dropped.
            return compiled.Workflow.AllSteps.Where(s => GetScopeAnalysis(s).GetOutputVariables(s).ContainsVariable(variable.Name)).Select(s => compiled.GetReverseSourceMappingOrNull(s)).Where(i => i != null);
        }

        public ValueTask<WorkflowProblemsReport> CreateProblemsReport()
        {
            // The problem sequence is passed lazily; the checks run as
            // WorkflowProblemsReport.Create enumerates it.
            return WorkflowProblemsReport.Create(FindProblemsAsync(), this);
        }

        public WorkflowVariableCollection DefaultUniverse
            => scopeAnalysis[workflowHeader.VersionId].Universe;

        /// <summary>
        /// Checks run in this fixed order, each yielding its problems before the next begins. The
        /// asynchronous checks are awaited only after all synchronous ones have been enumerated.
        /// </summary>
        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync()
        {
            foreach (var problem in FindLinkedWorkflowErrors())
            {
                yield return problem;
            }

            foreach (var problem in FindNonExpectedSuitcaseTypeProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindUnusedVariablesProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindStepProperties(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindNonexistentStepProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindCompilationProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindUnusableItemProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindEventStepConnectednessProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindInvalidSwimlaneGlobalProblems(compiled))
            {
                yield return problem;
            }

            foreach (var problem in FindDeadEndArrows(compiled))
            {
                yield return problem;
            }

            // Broken public variable references are sorted by State before being yielded; no other
            // check is sorted here.
            foreach (var problem in FindBrokenPublicVariableReferences(workflowHeader, compiled).OrderBy(p => p.State))
            {
                yield return problem;
            }

            foreach (var problem in await FindAsyncProblems())
            {
                yield return problem;
            }
        }

        /// <summary>
        /// Validates event items of the main compilation: where their data flow may lead, that they
        /// have no inbound connections, and that no user step receives two events of the same
        /// device type.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindEventStepConnectednessProblems(WorkflowCompilationResult compilationResult)
        {
            foreach (var eventItem in compilationResult.CompiledImageItems.OfType<EventItem>())
            {
                // Looks at downstream data-arrow items that also have a sequence arrow attached.
                // If any of them is not a UserTaskItem, the event gets a blocker.
                if (eventItem.GetAllDownstreamItems<DataArrow>().Where(item => item.ConnectedArrows.Any(arr => arr is SequenceArrow)).Any(t => !(t is UserTaskItem)))
                {
                    yield return WorkflowProblem.Blocker($"Event items can only participate in data flows that terminate in a User Step.", eventItem);
                }
                if (eventItem.InboundConnections.Any())
                {
                    yield return WorkflowProblem.Blocker($"Event items cannot have any incoming arrows.", eventItem);
                }
            }

            // Events are grouped by the first such downstream user task, so events reaching no
            // user task share a null key.
            foreach (var group in compilationResult.CompiledImageItems.OfType<EventItem>().GroupBy(e => e.GetAllDownstreamItems<DataArrow>().Where(item => item.ConnectedArrows.Any(arr => arr is SequenceArrow)).FirstOrDefault(t => t is UserTaskItem)).GroupSelect(g => g))
            {
                // For example, three events feeding one user step, two Btle and one Scanner,
                // produce one blocker for each Btle event and none for the Scanner event.
                if (group.Count(e => e.Configuration?.Type == EventConfigurationType.Btle) > 1)
                {
                    foreach (var i in group.Where(e => e.Configuration?.Type == EventConfigurationType.Btle))
                    {
                        yield return WorkflowProblem.Blocker($"One user step cannot have two different bluetooth configurations connected at the same time.", i);
                    }
                }
                // Same rule as above, applied to scanner-configured events.
                if (group.Count(e => e.Configuration?.Type == EventConfigurationType.Scanner) > 1)
                {
                    foreach (var i in group.Where(e => e.Configuration?.Type == EventConfigurationType.Scanner))
                    {
                        yield return WorkflowProblem.Blocker($"One user step cannot have two different scanner configurations connected at the same time.", i);
                    }
                }
            }

        }

        /// <summary>
        /// Checks only terminate tasks of the main compilation that have a configuration, comparing
        /// each against its linked version identifier.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindLinkedWorkflowErrors()
        {
            var terminateTaskItems = compiled.CompiledImageItems.OfType<TerminateTaskItem>().Where(t => t.Configuration != null);

            foreach (var terminateTaskItem in terminateTaskItems)
            {
                var problem = VersionMismatchProblemOrNull(terminateTaskItem, terminateTaskItem.Configuration.LinkedVersionIdentifier);
                // VersionMismatchProblemOrNull returns null when there is nothing to report, and
                // those nulls are skipped.
                if (problem != null)
                {
                    yield return problem;
                }
            }
        }
    }
}
