/*
 * Answers analysis questions about workflow steps by mapping each step back to the canvas item it
 * was compiled from. Output comes from the item's step configuration, evaluated against the given
 * variables plus its swimlane's globals. A join item counts as forwarding variables from all its
 * arms.
 */
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Analysis
{
    class StepAnalyzer : ICanAnalyzeWorkflowSteps
    {
        private readonly IConnectorProvider connectorProvider;
        private readonly WorkflowCompilationResult compiled;
        private readonly IReadOnlyDictionary<Guid, IVariableSpace> swimlaneGlobals;

        public StepAnalyzer(IConnectorProvider connectorProvider, WorkflowCompilationResult compiled, IReadOnlyDictionary<Guid, IVariableSpace> swimlaneGlobals)
        {
            this.connectorProvider = connectorProvider;
            this.compiled = compiled;
            this.swimlaneGlobals = swimlaneGlobals;
        }

        public async ValueTask<IEnumerable<WorkflowVariable>> TryGetOutput(WorkflowStep step, IVariableSpace variableSpace)
        {
            // canvasItem may be null. The later ?. checks then fall through to an empty output.
            var canvasItem = compiled.GetReverseSourceMappingOrNull(step);
            // An end step with a preset result variable returns just that variable, before any
            // mapping or swimlane lookup is used.
            if (step is AnalysisEndStep endStep && endStep.ResultVariable != null)
            {
                return new[] { endStep.ResultVariable };
            }
            
            if (canvasItem?.ParentSwimlane != null)
            {
                // The dictionary indexer throws KeyNotFoundException if the swimlane's identifier
                // has no entry in swimlaneGlobals.
                variableSpace = variableSpace.Chain(swimlaneGlobals[canvasItem.ParentSwimlane.Identifier]);
            }
            
            if (canvasItem?.GetStepConfigurationOrNull() != null)
            {
                // A configuration that yields null output is normalised to an empty sequence, so
                // callers never get null.
                return (await canvasItem.GetStepConfigurationOrNull().GetOutput(canvasItem, variableSpace, connectorProvider)) ?? Enumerable.Empty<WorkflowVariable>();
            }

            return Enumerable.Empty<WorkflowVariable>();
        }

        public bool ForwardsVariablesFromAllArms(WorkflowStep step)
        {
            // True only when the step maps back to a JoinTaskItem. An unmapped step gives false.
            return compiled.GetReverseSourceMappingOrNull(step) is JoinTaskItem;
        }
    }
}
