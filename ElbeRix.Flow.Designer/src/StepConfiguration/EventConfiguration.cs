/*
 * Holds the settings of an event step: the event kind, one settings object per kind, the name of
 * the variable that receives the event, and an optional filter expression. FindProblemsAsync
 * checks the target variable name first and analyses the filter only once that name is valid. It
 * then runs checks for the selected kind, currently the Btle and Timer kinds. GetOutput applies
 * the same name check, so the step outputs the target variable only when the name is valid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;


namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class EventConfiguration : IStepConfiguration
    {
        public EventConfigurationType Type { get; set; }
        public BtleEventConfiguration BtleConfiguration { get; set; }
        public TimerEventConfiguration TimerConfiguration { get; set; }
        public ScannerEventConfiguration ScannerConfiguration { get; set; }

        public string TargetVariableName { get; set; }
        public string Filter { get; set; }

        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace,
                                                                         IConnectorProvider connectorProvider,
                                                                         IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // An invalid name gives a single blocker and skips the filter check, because the
            // filter is analysed in a scope built from this name.
            if (!WorkflowVariable.IsValidVariableName(TargetVariableName, throwException: false))
            {
                yield return WorkflowProblem.Blocker($"'{TargetVariableName}' is not a valid variable name.", step);
            }
            else if (!string.IsNullOrWhiteSpace(Filter))
            {
                // The filter is analysed against a scope that holds only the target variable, so
                // any problems in the expression come back as extra entries in the sequence.
                var targetVariableScope = new WorkflowVariableCollection(TargetVariableName);
                await foreach (var problem in TemplateStringAnalysis.FindExpressionProblemsAsync(new FlowScriptExpression(Filter), targetVariableScope, step))
                {
                    yield return problem;
                }
            }

            if (Type == EventConfigurationType.Btle)
            {
                // A missing BtleConfiguration gives a null UUID, which fails TryParse and so
                // reports a blocker. The characteristic UUID is checked only after the service
                // UUID parses, so this branch reports at most one problem.
                if (!Guid.TryParse(BtleConfiguration?.ServiceUuid, out _))
                {
                    yield return WorkflowProblem.Blocker("The Service UUID is not a valid format.", step);
                }
                else if (!Guid.TryParse(BtleConfiguration?.CharacteristicUuid, out _))
                {
                    yield return WorkflowProblem.Blocker("The Characteristic UUID is not a valid format.", step);
                }
            }
            else if (Type == EventConfigurationType.Timer)
            {
                // The period is parsed with the invariant culture, and a missing
                // TimerConfiguration fails the parse. For example, "00:00:05" parses to 5 seconds
                // and gives the warning, while "00:00:00" gives the non-positive blocker.
                if (!TimeSpan.TryParse(TimerConfiguration?.TimeSpan, CultureInfo.InvariantCulture, out var duration))
                {
                    yield return WorkflowProblem.Blocker("Time spans must be in HH:MM:SS formats.", step);

                }
                else if (duration.TotalSeconds <= 0)
                {
                    yield return WorkflowProblem.Blocker("Timer period must positive.", step);

                }
                else if (duration.TotalSeconds < 10)
                {
                    yield return WorkflowProblem.Warning("Timer period should not be shorter than ten seconds.", step);
                }
            }
        }

        /// <summary>
        /// An invalid name gives an empty collection rather than an error, so later steps simply
        /// see no output from this step.
        /// </summary>
        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
            => new ValueTask<WorkflowVariableCollection>(WorkflowVariable.IsValidVariableName(TargetVariableName, false)
                                                             ? new WorkflowVariableCollection(TargetVariableName)
                                                             : new WorkflowVariableCollection());
    }
}
