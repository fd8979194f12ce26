/*
 * Holds the designer settings of a step that runs another workflow version, and from them derives
 * the step's output variable, its validation problems and text-search matches. UpdateConfiguration
 * stores the version, tooltip, output structure, start parameters and machine flag; GetOutput
 * later wraps that stored output structure in a single record. FindProblemsAsync warns when the
 * step has no outgoing connection, then checks each variable mapping: expression problems first,
 * and only when there are none, the resolved variable's type and members against the expected
 * structure. SearchForText tries the target variable name, then each mapping, then the tooltip,
 * and stops at the first match.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration
{
    using ElbeRix.Flow.Designer.Analysis;
    using ElbeRix.Flow.Designer.CanvasItems;
    using ElbeRix.Flow.Connector.Designer;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Text;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Search;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ElbeRix.Controls.PropertyGrid;
    using System.Threading.Tasks;
    using ElbeRix.Flow.Designer.Canvas.Items;

    [Serializable]
    public class DependentVersionConfiguration : IStepConfiguration, IVersionDependency
    {

        [UnlocalizedCategory("\t\tOutput"), FriendlyName("Target Variable")]
        public string OutputRecord { get; set; }

        
        
        [UnlocalizedCategory("Configuration"), FriendlyName("Workflow Version")]
        public Guid VersionIdentifier { get; set; }

        [UnlocalizedCategory("Configuration"), FriendlyName("Variable Mapping")]
        public SerializableVariableMappingCollection VariableMappings { get; set; }

        [Browsable(false)]
        public string Tooltip { get; set; }

        [Browsable(false)]
        public bool IsMachineDependency { get; set; }



        [Browsable(false)]
        public SerializableWorkflowVariableCollection OutputVariableCollection { get; set; }


        [Browsable(false)]
        public SerializableWorkflowVariableCollection StartParameters { get; set; }


        /// <summary>
        /// Replaces these five values together; OutputRecord and VariableMappings keep their
        /// current values.
        /// </summary>
        public void UpdateConfiguration(Guid versionIdentifier, string tooltip,
                                        SerializableWorkflowVariableCollection output, SerializableWorkflowVariableCollection input, bool isMachineDependency)
        {
            this.VersionIdentifier = versionIdentifier;
            this.Tooltip = tooltip;
            this.OutputVariableCollection = output;
            this.StartParameters = input;
            this.IsMachineDependency = isMachineDependency;
        }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            // A record is produced only when both a target name and a stored output structure
            // exist, otherwise the result is empty. For example, OutputRecord "Result" gives one
            // record named "Result" whose members are the stored output variables.
            return new ValueTask<WorkflowVariableCollection>(!string.IsNullOrEmpty(this.OutputRecord) && this.OutputVariableCollection != null ?
                new WorkflowVariableCollection(
                    new RecordVariable(this.OutputRecord, this.OutputVariableCollection.WorkflowVariableCollection)) :
                      WorkflowVariableCollection.Empty());
        }

        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
            ImageItem step, 
            IVariableSpace variableSpace,
            IConnectorProvider connectorProvider,
            IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // Only a warning, so the mapping checks below still run for an unconnected step.
            if (!step.OutboundConnections.Any())
            {
                yield return WorkflowProblem.Warning("Included workflow step must be followed by End step or other step type.", step);
            }

            // Null VariableMappings counts as no mappings; problems come out mapping by mapping,
            // in collection order.
            await foreach(var problem in (this.VariableMappings?.VariableMappingCollection.Mappings ?? Enumerable.Empty<VariableMapping>()).ToAsyncEnumerable().SelectMany(m => FindProblemsInMapping(m, step, variableSpace)))
            {
                yield return problem;
            }
        }

        private static async IAsyncEnumerable<WorkflowProblem> FindProblemsInMapping(
            VariableMapping mapping, ImageItem item, IVariableSpace variableSpace)
        {
            var template = TemplateString.Parse(mapping.MappingExpression);
            // An expression that is the whole template is checked as an expression; a template
            // mixing text and expressions is checked as a template.
            var problems = template.IsSingleExpression 
                ? await TemplateStringAnalysis.FindExpressionProblemsAsync(
                        template.GetSingleExpression(), 
                        variableSpace, 
                        item)
                        .ToListAsync()
                : await TemplateStringAnalysis.FindProblemsAsync(template, variableSpace, item)
                        .ToListAsync();
            if (problems.Any())
            {
                await foreach(var p in problems.ToAsyncEnumerable())
                {
                    yield return p;
                }
                // Stops here so an expression that already has problems is not also reported as
                // missing or mistyped.
                yield break;
            }

            var actualMapping = await template.TryGetReturnVariableOrNull(variableSpace);
            // Null means the expression did not resolve to a variable in this variable space,
            // which blocks the step.
            if (actualMapping == null)
            {
                yield return WorkflowProblem.Blocker("Missing mapping for " + mapping.VariableName, item);
                yield break;
            }

            foreach(var p in FindStructureMissmatchProblems(mapping, actualMapping, item))
            {
                yield return p;
            }
        }

        /// <summary>
        /// Compares recursively, level by level. A type mismatch at one level is reported once, and
        /// nothing beneath it is checked.
        /// </summary>
        public static IEnumerable<WorkflowProblem> FindStructureMissmatchProblems(VariableMapping expected, WorkflowVariable actual, ImageItem item)
        {
            if (expected.VariableType != actual.Type)
            {
                yield return WorkflowProblem.Blocker("Incorrect variable type for " + expected.VariableName, item);
                yield break;
            }

            if (expected.VariableType == WorkflowVariable.VariableType.Record ||
                expected.VariableType == WorkflowVariable.VariableType.Table)
            {
                // The types are already equal here, so actual is read as a record, or else as a
                // table, to get its members.
                var actualRecordMembers = (actual as RecordVariable)?.Members
                    ?? (actual as TableVariable).Members;

                // Example: expected record Customer with children Name and Id, actual members only
                // Name, gives one blocker, "Missing mapping for Id in Customer".
                var missingChildren = expected.Childs.Where(c => !actualRecordMembers.ContainsKey(c.VariableName));
                foreach (var c in missingChildren)
                {
                    yield return WorkflowProblem.Blocker("Missing mapping for " + c.VariableName + " in " + expected.VariableName, item);
                }
                if (missingChildren.Any())
                {
                    // Stops before recursing, because the recursion below looks up each child's
                    // member by name and needs every name to be present.
                    yield break;
                }

                // Every expected child exists at this point, so each one is compared with its
                // member one level down.
                foreach (var cp in expected.Childs
                    .SelectMany(c => FindStructureMissmatchProblems(c, actualRecordMembers[c.VariableName], item)))
                {
                    yield return cp;
                }
            }
        }

        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The target variable name is matched first, and with an extra true argument that the
            // later calls do not pass.
            if (WorkflowSearch.TryMatchString(OutputRecord, searchTerm, true, out matchingText))
            {
                return true;
            }

            foreach(var m in VariableMappings?.VariableMappingCollection ?? Enumerable.Empty<VariableMapping>())
            {
                if (WorkflowSearch.TryMatchString(m.MappingExpression, searchTerm, out matchingText))
                {
                    return true;
                }
                if (WorkflowSearch.TryMatchString(m.VariableName, searchTerm, out matchingText))
                {
                    return true;
                }
            }

            if (WorkflowSearch.TryMatchString(Tooltip, searchTerm, out matchingText))
            {
                return true;
            }

            // Each failed attempt above leaves its own value in matchingText, so it is reset to
            // null before reporting no match.
            matchingText = null;
            return false;
        }
    }
}
