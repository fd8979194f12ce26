/*
 * Configures the starting step of a workflow, whose outputs come either from hand-defined start
 * parameters or, when a seed table is chosen, from the members of that table variable. GetOutput
 * picks the source, removes duplicate names, and as a side effect stores the resolved table
 * members in AutoStartParameters. FindProblemsAsync wraps a synchronous check that reports a seed
 * table or key that no longer resolves. SearchForText matches the seed table source and key when a
 * seed table is set, and otherwise matches the start parameter names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Search;


using ElbeRix.Framework.Util;
namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class InitialStepConfiguration : IStepConfiguration
    {
        public DesignerVariableUsage SeedTableSourceOrNull { get; set; }
        public DesignerVariableUsage SeedTableKeyOrNull { get; set; }
        public SerializableWorkflowVariableCollection StartParameters { get; set; }
        public bool IsStartableWithoutParameters { get; set; } = true;
        public SerializableWorkflowVariableCollection AutoStartParameters { get; set; }

        public InitialStepConfiguration()
        {
            // A new configuration starts with an empty parameter set, so SearchForText can
            // enumerate it without a null check.
            StartParameters = new SerializableWorkflowVariableCollection();
        }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            // The hand-defined start parameters are the default source and are replaced below when
            // a seed table is selected.
            var variables = StartParameters?.WorkflowVariableCollection;


            // When the seed table resolves, its members become the outputs. They are also written
            // to AutoStartParameters, so that property holds the result of the most recent
            // resolution.
            if ((SeedTableSourceOrNull != null) && (SeedTableSourceOrNull.VariableUsage.CanResolveVariable(variableSpace)))
            {
                AutoStartParameters = new SerializableWorkflowVariableCollection(SeedTableSourceOrNull.VariableUsage.ResolveVariable<TableVariable>(variableSpace).Members.Values.ToWorkflowVariableCollection());
                variables = AutoStartParameters.WorkflowVariableCollection;
            }
            else if (SeedTableSourceOrNull != null)
            {
                // If a seed table is selected but cannot be resolved, the output is empty and does
                // not fall back to the start parameters. FindProblems reports a blocker for this
                // same state.
                variables = WorkflowVariableCollection.Empty();
            }

            // Entries that share a name are collapsed, so each output name appears only once.
            var distinctVariables = variables.Distinct(v => v.Name);

            return new ValueTask<WorkflowVariableCollection>(distinctVariables.ToWorkflowVariableCollection());
        }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider,
                                                                   IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
            => FindProblems(step, variableSpace).ToAsyncEnumerable();

        private IEnumerable<WorkflowProblem> FindProblems(ImageItem step, IVariableSpace variableSpace)
        {
            // The check stops here because the key check below resolves the table, which cannot be
            // done in this state.
            if ((SeedTableSourceOrNull?.VariableUsage != null) && (!SeedTableSourceOrNull.VariableUsage.CanResolveVariable(variableSpace)))
            {
                // The variable that was selected can no longer be resolved.
                yield return WorkflowProblem.Blocker("Seed table cannot be resolved.", step);
                yield break;
            }

            if ((SeedTableSourceOrNull?.VariableUsage != null))
            {
                // A key must be set and its RootName must equal a member key of the resolved
                // table. For example, with members "Id" and "Name", a key root of "Id" passes,
                // while "Code" or a missing key gives the blocker.
                if ((SeedTableKeyOrNull?.VariableUsage == null) || !SeedTableSourceOrNull.VariableUsage.ResolveVariable<TableVariable>(variableSpace).Members.Where(m => m.Key.Equals(SeedTableKeyOrNull.VariableUsage.RootName)).Any())
                {
                    // The variable that was selected can no longer be resolved.
                    yield return WorkflowProblem.Blocker("Seed table key cannot be resolved.", step);
                }
            }
        }


        /// <summary>
        /// The search returns at the first match. A seed table switches the search to the source
        /// and key text only, and the start parameter names are then not searched.
        /// </summary>
        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {

            if (SeedTableSourceOrNull != null)
            {
                if (WorkflowSearch.TryMatchString(SeedTableSourceOrNull?.ToString(), searchTerm, out matchingText))
                {
                    return true;
                }
                if (WorkflowSearch.TryMatchString(SeedTableKeyOrNull?.ToString(), searchTerm, out matchingText))
                {
                    return true;
                }

            }
            else

                foreach (var parameter in StartParameters.WorkflowVariableCollection)
                {
                    if (WorkflowSearch.TryMatchString(parameter.Name, searchTerm, true, out matchingText))
                    {
                        return true;
                    }
                }

            // When nothing matches, the out value is the default SearchMatch and the result is
            // false.
            matchingText = default(SearchMatch);
            return false;
        }
    }
}
