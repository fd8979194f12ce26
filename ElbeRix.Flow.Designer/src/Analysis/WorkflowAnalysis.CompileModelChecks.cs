using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Checks every suitcase item in the compiled image: an item with no selected system is a
        /// blocker, and for the others the connector configuration for the chosen system is awaited
        /// one item at a time, with any non-blank load message passed on as a warning for that
        /// item.
        /// </summary>
        private async IAsyncEnumerable<WorkflowProblem> FindSuitcaseProblems()
        {
            foreach (var item in compiled.CompiledImageItems.OfType<SuitcaseItem>())
            {
                if (item.SelectedConfiguration == null)
                {
                    yield return WorkflowProblem.Blocker("Must select a system for suitcase item", item);
                }
                else
                {
                    // The configuration is requested only for items that have a selection, so
                    // SystemIdentifier is read only after the null check above has passed.
                    var config = await connectorProvider.GetConfiguration(item.SelectedConfiguration.SystemIdentifier);
                    if (!string.IsNullOrWhiteSpace(config.LoadMessage))
                    {
                        yield return WorkflowProblem.Warning(config.LoadMessage, item);
                    }
                }
            }
        }

        /// <summary>
        /// Yields at most one problem per public variable. A null source path is tested before an
        /// empty name, so a property missing both is reported as having no source, with its name
        /// (possibly empty) in the text.
        /// </summary>
        private IEnumerable<WorkflowProblem> FindPublicPropertyProblems()
        {
            foreach (var item in publicVariables)
            {
                if (item.SourcePath == null)
                {
                    yield return WorkflowProblem.Blocker(
                        "Public property '" + item.Name + "' has no source.", null, item.Name);
                }
                else if (string.IsNullOrEmpty(item.Name))
                {
                    yield return WorkflowProblem.Blocker("Public property has no name.", null);
                }
                else
                {
                    //Check public property for defined variable usage only
                    var variableUsage = VariableUsage.Parse(item.SourcePath, WorkflowVariable.VariableType.None);
                    
                    // The path is resolved against the whole universe of the compiled workflow's
                    // version, which holds every variable created anywhere in it, not only those
                    // in scope at a step; a failed lookup is therefore only a warning.
                    if (!variableUsage.CanResolveVariable(scopeAnalysis[compiled.Workflow.Version].Universe))
                    {
                        yield return WorkflowProblem.Warning(
                            "Public property " + item.Name + " refers to a variable which is never created.", null);
                    }
                }
            }
        }

        /// <summary>
        /// Every compiled item with no outbound connection that is not a terminate task yields its
        /// own blocker; for example, two dead-end items give two identical "Missing end step"
        /// entries, neither linked to an item.
        /// </summary>
        private static IEnumerable<WorkflowProblem> FindMissingEndProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return workflowCompilationResult.CompiledImageItems
                .Where(i => !i.OutboundConnections.Any() && !(i is TerminateTaskItem))
                .Select(_ => WorkflowProblem.Blocker("Missing end step", null));
        }

        private IEnumerable<WorkflowProblem> FindMachineWorkflowProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            // For any other workflow type the check yields nothing; for a machine workflow each
            // user task item becomes one blocker.
            if (workflowType != ServerObjectType.MachineWorkflow)
                return Enumerable.Empty<WorkflowProblem>();

            return workflowCompilationResult.CompiledImageItems
                .OfType<UserTaskItem>()
                .Select(s => WorkflowProblem.Blocker("Machine workflow cannot contain user task items.", s))
                ;
        }

        private IEnumerable<WorkflowProblem> FindIncludedWorkflowProblems(WorkflowCompilationResult workflowCompilationResult)
        {            
            var includeItems = workflowCompilationResult.CompiledImageItems.OfType<IncludedWorkflowItem>();
            foreach (var item in includeItems)
            {
                // Without a configuration there is no version identifier to compare, so the
                // version check is skipped for this item after the warning.
                if (item.Configuration == null)
                {
                    yield return WorkflowProblem.Warning("Included workflow item is missing a configuration", item);
                    continue;
                }

                // Returns a problem only when the configured version does not match, and null
                // otherwise, so only real mismatches are yielded.
                var mismatch = VersionMismatchProblemOrNull(item, item.Configuration.VersionIdentifier);

                if (mismatch != null)
                {
                    yield return mismatch;
                }
            }
        }

        /// <summary>
        /// Blocks user tasks and join tasks that sit in a machine swimlane; items with no parent
        /// swimlane are left out, and all user task problems come before any join task problems.
        /// </summary>
        private static IEnumerable<WorkflowProblem> FindMachineSwimlaneProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return Enumerable.Concat(
                workflowCompilationResult.CompiledImageItems
                    .OfType<UserTaskItem>()
                    .Where(user => user.ParentSwimlane != null && user.ParentSwimlane.IsMachineSwimlane())
                    .Select(s => WorkflowProblem.Blocker("Machine swim lanes cannot contain user task items.", s)),
                workflowCompilationResult.CompiledImageItems
                    .OfType<JoinTaskItem>()
                    .Where(user => user.ParentSwimlane != null && user.ParentSwimlane.IsMachineSwimlane())
                    .Select(s => WorkflowProblem.Blocker("Machine swim lanes cannot contain join task items.", s))
            );
        }

        private async IAsyncEnumerable<WorkflowProblem> FindStepConfigurationProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            foreach (var item in workflowCompilationResult.CompiledImageItems)
            {
                // Equals(true, ...) treats a null anywhere in the chain as false, so items that
                // are not steps, or that have no compiled step, get no deprecation warning.
                if (Equals(true, (item as StepItem)?.CompiledStep?.MarkedForDeprecation))
                {
                    yield return WorkflowProblem.Warning("Tasktype is deprecated", item);
                }

                // Items without a designer item skip the rest of the loop body, including the
                // unknown-type check further down.
                if (item.DesignerItem == null)
                    continue;

                // The scope analysis is taken for the version of the workflow that owns the
                // designer item, not for the compiled workflow.
                var result = await item.DesignerItem.IsConfiguredProperlyAsync(compiled,
                    scopeAnalysis[item.DesignerItem.Designer.Workflow.Version]);

                if (result.Problem != null)
                {
                    yield return result.Problem;
                }

                if (result.Protocol != null)
                {
                    // The returned problems are split by type below; each warning, error and
                    // critical is yielded twice, once anchored at the item holding the procedure
                    // with its source position, and once at the step's own image item with no
                    // position. In both cases the current item is the fallback when the anchor is
                    // null.
                    var compilerProblems = FinishCompilation(result.Protocol);

                    var warnings = compilerProblems.OfType<WorkflowCompileWarning>();

                    foreach (var warning in warnings)
                    {
                        yield return WorkflowProblem.Warning(warning.Message,
                            warning.ImageItemContainingProcedure as ImageItem ?? item, warning.StackTrace, warning.Position);
                        yield return WorkflowProblem.Warning(warning.Message,
                            warning.Step.ImageItem ?? item, warning.StackTrace, null);
                    }

                    var compilerErrors = compilerProblems.OfType<WorkflowCompileException>();

                    foreach (var ex in compilerErrors)
                    {
                        yield return WorkflowProblem.Blocker(ex.Message, ex.StepItemContainingProcedure as ImageItem ?? item, ex.StackTrace, ex.Position);
                        yield return WorkflowProblem.Blocker(ex.Message, ex.Step.ImageItem ?? item, ex.StackTrace, null);
                    }

                    var compilerCritical = compilerProblems.OfType<WorkflowCompileCritical>();

                    foreach (var critical in compilerCritical)
                    {
                        yield return WorkflowProblem.Critical(critical.Message, critical.ImageItemContainingProcedure as ImageItem ?? item, critical.StackTrace, critical.Position);
                        yield return WorkflowProblem.Critical(critical.Message, critical.Step.ImageItem ?? item, critical.StackTrace, null);
                    }

                }

                // The step types are awaited before they are read, and a step whose types include
                // an unknown reference is a blocker.
                if (item.CompiledStep != null)
                {
                    var original = await item.CompiledStep.StepTypes.WaitAsync();

                    if (original.IncludesUnknownType)
                    {
                        yield return WorkflowProblem.Blocker("Unknown type reference.", item);
                    }
                }
            }
        }

        /// <summary>
        /// For each included-workflow mapping, the key is the including item and the value is the
        /// compiled result of the included workflow. A blocker is raised when the key sits in an
        /// offline or machine-offline swimlane and the included result holds at least one machine
        /// task item.
        /// </summary>
        private static IEnumerable<WorkflowProblem> FindOnlineOfflineProblems(WorkflowCompilationResult workflowCompilationResult)
        {
            return workflowCompilationResult.IncludedMappings
                .Where(kvp => kvp.Key is IncludedWorkflowItem && kvp.Key.ParentSwimlane is {SwimlaneMode: SwimlaneMode.Offline or SwimlaneMode.MachineOffline} && kvp.Value.CompiledImageItems.OfType<MachineTaskItem>().Any())
                .Select(source => WorkflowProblem.Blocker("Included workflows in offline swimlanes can't have machine steps.", source.Key));
        }

        /// <summary>
        /// For each step, gathers the arguments whose root variable is a predefined return-value
        /// reference and checks whether each one can be resolved from the variables available at
        /// that step.
        /// </summary>
        private async IAsyncEnumerable<WorkflowProblem> FindUnresolvableReturnValues(WorkflowCompilationResult workflowCompilationResult)
        {
            foreach (var item in workflowCompilationResult.CompiledImageItems.Where(i=>i.CompiledStep!=null))
            {
                var stepsUsingReturnValues = item.CompiledStep.Arguments
                    .Where(argument => argument.Usage?.GetRootVariable() is PredefinedReference
                    {
                        SubType: PredefinedReferenceSubType.ReturnValue
                    })
                    .Select(argument => argument.Usage)
                    .ToList();
                // Steps that use no return values are skipped before the scope lookup, so the
                // available variables are computed only where they are needed.
                if (stepsUsingReturnValues.Count == 0)
                {
                    continue;
                }
                // The cast to ImageItem reaches the designer; the available variables are those
                // visible at this compiled step in its workflow version's scope analysis.
                var availableVariables = scopeAnalysis[((ImageItem) item).Designer.Workflow.Version].GetAvailableVariables(item.CompiledStep);

                // The pairs are built lazily, so each usage is checked only as the loop below
                // reaches it.
                var problems = stepsUsingReturnValues.Select(usage => (usage, resolvable: usage.CanResolveVariable(availableVariables)));
                foreach ((VariableUsage usage, bool resolvable) problem in problems)
                {
                    if (!problem.resolvable)
                    {
                        // One blocker per unresolved usage, attached to the step and naming the
                        // usage in its text; a step with two unresolved return values gives two
                        // blockers.
                        yield return WorkflowProblem.Blocker(
                                string.Format("{0} cannot be resolved to a valid source. Input a valid value or attach the output of a preceding step.",
                                    problem.usage.ToString(true,false)), item);
                    }
                }
            }
        }
    }
}
