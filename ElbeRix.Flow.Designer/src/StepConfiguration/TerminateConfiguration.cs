/*
 * Holds the settings of a step that links to another workflow version: the linked version's
 * identifier and the expressions that feed that workflow's start variables. FindProblemsAsync
 * checks each mapping expression against the variables in scope.
 * UpdateLinkedWorkflowVariableMappings brings the mapping list in line with the linked workflow's
 * start variables while keeping the expressions already entered. SearchForText looks through the
 * same mappings for a search term. The step itself contributes no output variables.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class TerminateConfiguration : IStepConfiguration
    {
        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Linked Workflow")]
        public Guid LinkedVersionIdentifier { get; set; }

        [Browsable(false)][DefaultValue(typeof(Guid), "00000000-0000-0000-0000-000000000000")]
        public Guid LinkedWorkflowIdentifier { get; set; }



        [UnlocalizedCategory("Configuration")]
        [FriendlyName("Linked Start Variable Mapping")]
        public SerializableVariableMappingCollection LinkedStartVariableMappings { get; set; }


        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            // Always an empty collection, so later steps never see variables produced by this
            // step.
            return new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
        }


        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // Mappings are checked only when a linked version is chosen and a mapping list exists;
            // otherwise the sequence ends with no problems.
            if (LinkedVersionIdentifier != Guid.Empty && LinkedStartVariableMappings != null)
            {
                // SelectMany flattens each mapping's problem stream into one, so problems appear
                // in mapping order.
                await foreach (var problem in LinkedStartVariableMappings.VariableMappingCollection.Mappings
                    .ToAsyncEnumerable()
                    .SelectMany(m => FindMappingProblems(m, step, variableSpace)))
                {
                    yield return problem;
                }
            }
        }
        private IAsyncEnumerable<WorkflowProblem> FindMappingProblems(VariableMapping mapping, ImageItem step, IVariableSpace variableSpace)
        {
            var templateString = TemplateString.Parse(mapping.MappingExpression);
            // A mapping made of exactly one expression is analyzed as that bare expression; any
            // other template goes through full template analysis.
            if (templateString.IsSingleExpression)
            {
                return TemplateStringAnalysis.FindExpressionProblemsAsync(templateString.GetSingleExpression(), variableSpace, step);
            }
            else
            {
                return TemplateStringAnalysis.FindProblemsAsync(templateString, variableSpace, step);
            }
        }

        public void UpdateLinkedWorkflowVariableMappings(WorkflowVariableCollection variable)
        {
            // A null variable collection clears the mappings instead of keeping the old ones.
            if (variable == null)
            {
                LinkedStartVariableMappings = new SerializableVariableMappingCollection(VariableMappingCollection.Empty());
                return;
            }
            // Each linked variable becomes a candidate mapping. The merge keeps the existing
            // mappings that still match, so their expressions survive.
            LinkedStartVariableMappings = SyncVariableMappingsCore(LinkedStartVariableMappings, variable.Select(VariableMapping.FromWorkflowVariable).ToArray());
        }



        /// <summary>
        /// Does nothing, because this configuration keeps no output mappings.
        /// </summary>
        public void UpdateOutputWorkflowVariableMappings(WorkflowVariableCollection variable)
        {
        }


        /// <summary>
        /// Mappings match on the pair of variable name and type. For example, if the current
        /// mappings are {a:int, b:string} and the new ones are {a:int, c:bool}, then b is removed,
        /// c is added, and a keeps its existing expression. When current is not null, it is changed
        /// in place and returned.
        /// </summary>
        private static SerializableVariableMappingCollection SyncVariableMappingsCore(SerializableVariableMappingCollection current, VariableMapping[] variableMappings)
        {
            if (current == null)
            {
                // With no existing mappings, the new set is taken as it is.
                return new SerializableVariableMappingCollection(new VariableMappingCollection(variableMappings));
            }
            Func<IEnumerable<VariableMapping>, VariableMapping, Boolean> function = (IEnumerable<VariableMapping> c, VariableMapping m) => !c.Any(nm => nm.VariableName == m.VariableName && nm.VariableType == m.VariableType);
            VariableMapping[] array = (from m in current.VariableMappingCollection where function(variableMappings, m) select m).ToArray<VariableMapping>();
            current.VariableMappingCollection.Remove(array);
            // Runs after the removal, so new mappings are compared with the pruned collection and
            // only the missing ones are added.
            array = (from m in variableMappings where function(current.VariableMappingCollection, m) select m).ToArray<VariableMapping>();
            current.VariableMappingCollection.Add(array);
            return current;
        }



        /// <summary>
        /// For each mapping, checks the display name, then the expression, then the variable name,
        /// and stops at the first match. When nothing matches, matchingText is set to null and the
        /// result is false.
        /// </summary>
        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (LinkedStartVariableMappings != null)
            {
                foreach (VariableMapping item in LinkedStartVariableMappings.VariableMappingCollection.Mappings)
                {
                    if (WorkflowSearch.TryMatchString(item.DisplayName, searchTerm, out matchingText))
                    {
                        return true;
                    }
                    if (WorkflowSearch.TryMatchString(item.MappingExpression, searchTerm, out matchingText))
                    {
                        return true;
                    }
                    if (WorkflowSearch.TryMatchString(item.VariableName, searchTerm, out matchingText))
                    {
                        return true;
                    }
                }
            }
            matchingText = null;
            return false;
        }
    }
}
