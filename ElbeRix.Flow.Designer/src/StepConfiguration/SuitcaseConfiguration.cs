/*
 * Configures a step that refers to a workflow version and can expose that version's result as one
 * record variable. UpdateConfiguration stores the version, tooltip and output shape. GetOutput
 * then wraps that shape in a record named by OutputRecord once both are present. Problem checking
 * looks only at the step's swimlane mode, and text search covers the target name and tooltip.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Search;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class SuitcaseConfiguration : IStepConfiguration, IVersionDependency
    {
        [UnlocalizedCategory("\t\tOutput")]
        [FriendlyName("Target Variable")]
        public string OutputRecord { get; set; }

        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Workflow Version")]
        public Guid VersionIdentifier { get; set; }

        /// <summary>
        /// Version, tooltip and output shape are replaced together, so the next GetOutput reflects
        /// the output of the newly chosen version.
        /// </summary>
        public void UpdateConfiguration(Guid versionIdentifier, string tooltip, SerializableWorkflowVariableCollection output, SerializableWorkflowVariableCollection input, bool isMachineDependency)
        {
            VersionIdentifier = versionIdentifier;
            Tooltip = tooltip;
            OutputVariableCollection = output;
        }

        [Browsable(false)]
        public string Tooltip { get; set; }

        /// <summary>
        /// This stays null until UpdateConfiguration or deserialization supplies a collection,
        /// which keeps HasOutput false.
        /// </summary>
        [Browsable(false)]
        public SerializableWorkflowVariableCollection OutputVariableCollection { get; set; }

        /// <summary>
        /// Both parts are required. For example, OutputRecord "result" with a null collection gives
        /// false, so GetOutput returns an empty collection instead of calling CreateOutput.
        /// </summary>
        public bool HasOutput => !string.IsNullOrEmpty(OutputRecord) && OutputVariableCollection != null;

        /// <summary>
        /// Check HasOutput first, because the record takes its fields from OutputVariableCollection
        /// and its name from OutputRecord.
        /// </summary>
        public RecordVariable CreateOutput()
        {
            return new RecordVariable(OutputRecord, OutputVariableCollection.WorkflowVariableCollection);
        }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            if (HasOutput)
                return new ValueTask<WorkflowVariableCollection>(new WorkflowVariableCollection(CreateOutput()));
            return new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
        }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
            => FindProblems(step).ToAsyncEnumerable();

        private IEnumerable<WorkflowProblem> FindProblems(ImageItem step)
        {
            // Only the ExclusivelyOffline and OfflineCapable modes pass. Any other mode yields
            // exactly one blocker.
            if (step.SwimlaneMode != SwimlaneMode.ExclusivelyOffline && step.SwimlaneMode != SwimlaneMode.OfflineCapable)
            {
                yield return new WorkflowProblem("Offline resources can only be placed in the offline-capable swimlanes!", step, null, WorkflowProblemSeverity.Blocker);
            }
        }

        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The first match wins and is returned through matchingText. The target name uses the
            // overload with the extra true argument, while the tooltip uses the one without it.
            if (WorkflowSearch.TryMatchString(OutputRecord, searchTerm, true, out matchingText)) return true;
            if (WorkflowSearch.TryMatchString(Tooltip, searchTerm, out matchingText)) return true;

            // When neither string matches, matchingText is set to null explicitly before returning
            // false.
            matchingText = null;
            return false;
        }
    }
}
