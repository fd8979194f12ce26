/*
 * Gathers the workflow's analysis problems into one asynchronous stream by running a fixed
 * sequence of checks and yielding whatever each one reports. Most checks run through
 * FindSubProblems, which takes a finder method, the compiled data and a Guid set. The others are
 * called directly, some synchronously and some asynchronously. Problems reach the consumer in the
 * order the checks are listed.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Engine.Model.Analysis;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Enumeration is lazy. A check starts only when the consumer pulls past the previous
        /// check's results, so a caller that stops early never runs the later checks.
        /// </summary>
        public async IAsyncEnumerable<WorkflowProblem> GetAnalysisResult()
        {
            // Each FindSubProblems call gets a newly created HashSet<Guid>, so no Guid set is
            // shared between checks. The trailing flag is false for this and the next three calls.
            await foreach (var error in FindSubProblems(FindIncludedWorkflowProblems, compiled, new HashSet<Guid>(), false)) yield return error;
            await foreach (var error in FindSubProblems(FindEventStepConnectednessProblems, compiled, new HashSet<Guid>(), false)) yield return error;
            await foreach (var error in FindSubProblems(FindStepConfigurationProblems, compiled, new HashSet<Guid>(), false)) yield return error;
            await foreach (var error in FindSubProblems(FindOnlineOfflineProblems, compiled, new HashSet<Guid>(), false)) yield return error;
            await foreach (var problem in FindSubProblems(FindUnresolvableReturnValues, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindUserStepExitProblems, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindUnspecifiedDecisions, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindDecisionStepProblems, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindVariableTypeChanges, compiled, new HashSet<Guid>())) yield return problem;
            // This is the only call that passes the flag explicitly as true. The calls before it
            // leave the flag at its default.
            await foreach (var problem in FindSubProblems(FindSubSplitAndJoinProblems, compiled, new HashSet<Guid>(), true)) yield return problem;

            // These three checks take no compiled data and run synchronously between the
            // FindSubProblems groups.
            foreach (var problem in FindSplitStepProblems()) yield return problem;
            foreach (var problem in FindJoinStepProblems()) yield return problem;
            foreach (var problem in FindInvalidParallelities()) yield return problem;

            await foreach(var problem in FindSubProblems(FindUserStepProblems, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindMachineSwimlaneProblems, compiled, new HashSet<Guid>())) yield return problem;
            await foreach (var problem in FindSubProblems(FindMachineWorkflowProblems, compiled, new HashSet<Guid>())) yield return problem;
            // The flag is true for every workflow type except ServerObjectType.State.
            await foreach (var problem in FindSubProblems(FindMissingEndProblems, compiled, new HashSet<Guid>(), workflowType != ServerObjectType.State)) yield return problem;

            foreach (var problem in FindLinkedWorkflowErrors()) yield return problem;
            foreach (var problem in FindPublicPropertyProblems()) yield return problem;

            await foreach (var problem in FindSuitcaseProblems()) yield return problem;
            foreach (var problem in FindWorkflowHeaderProblems()) yield return problem;

            foreach (var problem in FindSingleConnectionStepProblems()) yield return problem;

            // The swimlane switch check receives compiled directly instead of going through
            // FindSubProblems, and it always runs last.
            await foreach (var problem in FindSwimlaneSwitchProblems(compiled)) yield return problem;
        }
    }
}
