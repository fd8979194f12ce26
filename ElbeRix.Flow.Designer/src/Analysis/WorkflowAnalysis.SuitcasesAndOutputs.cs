/*
 * Checks a workflow for problems and yields them lazily as warnings or blockers. One async pass
 * walks the suitcase items that have a configuration. For each, it reports a version mismatch,
 * then the configuration's own problems against that item's variable space, and finally warns
 * about output records created by more than one item. A synchronous pass checks the header's start
 * parameters and output variables. A second async pass uses a compilation result to check that
 * every return variable is in scope at each end step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        public async IAsyncEnumerable<WorkflowProblem> AnalyzeAsync()
        {
            // Suitcase configuration
            var suitcaseItems = itemsProvider.GetSuitcaseItems();
            var createdVariables = new List<string>();
            foreach (var suitCase in suitcaseItems)
            {
                if (suitCase.Configuration is null)
                {
                    // Skipped items report nothing and add no output record to the duplicate
                    // check.
                    continue;
                }

                // Check if the referenced configuration version has a mismatch
                var problemOrNull = VersionMismatchProblemOrNull(suitCase, suitCase.Configuration.VersionIdentifier);
                if (problemOrNull != null)
                {
                    // Problems stream in item order, with each item's mismatch ahead of its
                    // configuration problems.
                    yield return problemOrNull;
                }

                var config = suitCase.Configuration;
                var image = suitCase;
                var variableSpace = await GetVariableSpace(suitCase);
                await foreach (var problem in config.FindProblemsAsync(image, variableSpace, connectorProvider, versionContexts))
                {
                    yield return problem;
                }

                // Repeats are kept on purpose so that duplicates can be counted after the loop.
                createdVariables.Add(suitCase.Configuration.OutputRecord);
            }

            // Example: records [A, B, A] give A a count of 2, so both A entries pass the filter
            // and Distinct collapses them into one warning; B appears once and is dropped.
            foreach (var v in createdVariables.Where(v => createdVariables.Count(cv => cv == v) > 1).Distinct())
            {
                yield return WorkflowProblem.Warning($"More than one offline resource creates variable {v}.");
            }
        }

        public IEnumerable<WorkflowProblem> Analyze()
        {
            var errors = (workflowHeader.StartParameters?.WorkflowVariableCollection)
                .TemplateMismatchErrors(workflowHeader?.PredefinedStartParameters?.WorkflowVariableCollection);
            foreach (var workflowVariable in errors)
            {
                yield return WorkflowProblem.Blocker(workflowVariable);
            }
            
            // The ?? yields nothing when the null-conditional chain gives null.
            foreach (var error in workflowHeader?.PredefinedWorkflowInput.OutputVariableCollectionErrors(workflowHeader?.OutputVariableCollection?.WorkflowVariableCollection) ?? Enumerable.Empty<string>())
            {
                yield return WorkflowProblem.Blocker(error);
            }

            foreach (var error in workflowHeader?.WorkflowOutputType.OutputVariableCollectionErrors(workflowHeader?.OutputVariableCollection?.WorkflowVariableCollection) ?? Enumerable.Empty<string>())
            {
                yield return WorkflowProblem.Blocker(error);
            }
        }

        public async IAsyncEnumerable<WorkflowProblem> AnalyzeAsync(WorkflowCompilationResult workflowCompilationResult)
        {
            foreach (var end in workflowCompilationResult.Workflow.AllSteps.Where(s => s is AnalysisEndStep))
            {
                // The variable space comes from the scope analysis for the compiled workflow's
                // version and is computed separately for each end step.
                var space = await scopeAnalysis[workflowCompilationResult.Workflow.Version].GetVariableSpace(end, workflowCompilationResult.Workflow);
                // A name missing at several end steps gives one blocker per such step.
                foreach (var returnVariableName in workflowCompilationResult.ReturnVariableNames.Where(f => !space.Contains(f)))
                {
                    yield return WorkflowProblem.Blocker($"The output variable '{returnVariableName}' is not available at all end branches of the workflow.");
                }
            }
        }
    }
}
