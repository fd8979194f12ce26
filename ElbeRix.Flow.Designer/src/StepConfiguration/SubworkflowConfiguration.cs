/*
 * Holds the canvas items of an embedded subworkflow and checks them by running the designer's
 * workflow analysis over them. GetOutput adds no variables, so later steps see nothing new from
 * this step. FindProblemsAsync first binds any items lacking a canvas to an off-screen canvas,
 * then looks for the initial step. It either warns that the step is unconfigured or streams each
 * problem the analysis reports.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class SubworkflowConfiguration : IStepConfiguration
    {
        public Guid SubworkflowIdentifier { get; set; }

        /// <summary>
        /// The XML serializer neither writes nor reads Items, so an instance created by XML
        /// deserialization starts with the empty list from the initializer.
        /// </summary>
        [XmlIgnore]
        public List<CanvasItem> Items { get; set; } = new List<CanvasItem>();

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
            => new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
        
        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // A null list yields nothing at all, whereas an empty list reaches the initial-step
            // lookup below and produces the "not configured" warning.
            if (Items != null)
            {
                // If even one item has no canvas, every item is rebound to a single shared
                // off-screen provider. That provider is built from these items and the step's
                // swimlane mode, with an empty swimlane list.
                if (Items.Any(i => i.Canvas == null))
                {
                    var offscreenCanvasProvider = new OffscreenCanvasProvider(new List<Swimlane>(), Items, step.SwimlaneMode);
                    Items.ForEach(i => i.SetCanvasProvider(offscreenCanvasProvider));
                }
                // Only the first InitialStepItem found is used as the analysis entry point.
                // Without one, a single warning naming the step's label is the only result.
                var initialStep = Items.OfType<InitialStepItem>().FirstOrDefault();
                if (initialStep == null)
                {
                    yield return WorkflowProblem.Warning(step.TextLabelItemText + " is not configured.", step);
                    yield break;
                }
                // The subworkflow is analysed as a workflow with no public variables, no swimlanes
                // and a fresh header, while the caller's version contexts are passed through
                // unchanged.
                var analysis = await WorkflowAnalysis.MakeAnalysis(initialStep, connectorProvider, ServerObjectType.Workflow, Enumerable.Empty<WorkflowConfiguration.PublicVariableDefinition>(), null, Enumerable.Empty<Swimlane>(), new WorkflowHeader(), versionContexts, false);
                await foreach (var problem in analysis.FindProblemsAsync())
                    yield return problem;
            }
        }
    }
}
