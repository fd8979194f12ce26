/*
 * Holds the variable assignments of an assignment step, each pairing a target variable name with
 * an expression text parsed as a template string at the latest flow-script version. GetOutput
 * turns each assignment into an output variable, drops those that fail, and stores the result in a
 * non-serialized cache that internal code reads through CachedOutputVariables. FindProblemsAsync
 * checks the target name first and only then the expression. CheckExpressions checks the
 * expressions against a given variable collection. A null Assignments array is treated as empty
 * throughout.
 */
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using static ElbeRix.Framework.Util.Monads;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable()]
    public class AssignmentConfiguration : IStepConfiguration
    {
        [Serializable()]
		public class Assignment
        {
            public string TargetVariable { get; set; }
            public string Expression { get; set; }
        }

        public Assignment[] Assignments { get; set; }


        /// <summary>
        /// NonSerialized so the last computed output is not persisted with the step; it stays null
        /// until GetOutput first runs.
        /// </summary>
        [NonSerialized]
        private List<WorkflowVariable>? cachedOutput = null;

        public async ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            var outputVariables = WorkflowVariableCollection.Empty();
            // Assignments whose output cannot be determined come back as null from GetOutputOrNull
            // and are filtered out, so the result can hold fewer variables than there are
            // assignments.
            if(Assignments != null)
                outputVariables = await WorkflowVariableCollection.Create(Assignments.ToAsyncEnumerable()
                    .SelectAwait(a => GetOutputOrNull(variableSpace, a))
                    .Where(v => v != null));

            // The cache is overwritten on every call, with an empty list when Assignments is null.
            this.CachedOutputVariables = outputVariables.ToList();

            return outputVariables;
        }

        [XmlIgnore]
        internal List<WorkflowVariable>? CachedOutputVariables
        {
            get => cachedOutput;
            private set => cachedOutput = value;
        }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
            ImageItem step,
            IVariableSpace variableSpace,
            IConnectorProvider connectorProvider,
            IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // The problems of each assignment are flattened into one stream in array order.
            return (Assignments ?? Array.Empty<Assignment>())
                .ToAsyncEnumerable()
                .SelectMany(a => FindProblemsAsync(a, step, variableSpace));
        }

        IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
            Assignment assignment,
            ImageItem step, IVariableSpace variableSpace)
        {
            // An invalid target name is reported as a blocker, and that assignment's expression is
            // not analyzed at all.
            if(!WorkflowVariable.IsValidVariableName(assignment.TargetVariable, false))
            {
                return Yield(WorkflowProblem.Blocker("Assigned variable '" + assignment.TargetVariable + "' has invalid name", step))
                    .ToAsyncEnumerable();
            }

            // Parsed at the latest flow-script version, the same way GetOutputOrNull and
            // AllTemplateStrings parse the expression.
            var template = new TemplateString(assignment.Expression, FlowScriptContext.LatestVersion);
            if (!template.IsSingleExpression) // if it is not single expression but templatestring
            {
                return TemplateStringAnalysis.FindProblemsAsync(template, variableSpace, step);
            }

            // Reached only when the template is a single expression, which is then analyzed on its
            // own as an expression rather than as text.
            return TemplateStringAnalysis.FindExpressionProblemsAsync(template.GetSingleExpression(), variableSpace, step);
        }

        /// <summary>
        /// Gets the output variable of an assignment, but shouldnt throw an exception.
        /// Returns null instead.
        /// </summary>
        private async ValueTask<WorkflowVariable> GetOutputOrNull(IVariableSpace variableSpace, Assignment ass)
        {
            try
            {
				// Uses IsValidName rather than the IsValidVariableName check in FindProblemsAsync;
				// a name failing it gives no output variable.
				if (!WorkflowVariable.IsValidName(ass.TargetVariable))
				{
					return null;
				}

				var template = new TemplateString(ass.Expression, FlowScriptContext.LatestVersion);

                // For a single expression, the expression's return variable is cloned and renamed
                // to the target; any other template produces a SimpleVariable carrying only the
                // target name.
                if (template.IsSingleExpression)
                {
                    return (await template.GetSingleExpression()
						.TryGetReturnVariableOrNull(variableSpace)).CloneAndRename(ass.TargetVariable);
                }

                return new SimpleVariable(ass.TargetVariable);
            }
            catch
            {
                // Any exception while parsing or resolving becomes null, which GetOutput then
                // filters out.
                return null;
            }
        }

        public async ValueTask CheckExpressions(WorkflowVariableCollection variableSpace)
        {
            foreach(var e in AllTemplateStrings)
            {
                // A single expression gets a general check, while any other template is checked
                // for producing string output.
                if (e.IsSingleExpression)
                {
                    await e.GetSingleExpression().Check(variableSpace);
                }
                else
                {
                    await e.CheckExpressionsForStringOutput(variableSpace);
                }
            }
        }

        IEnumerable<TemplateString> AllTemplateStrings
        {
            get
            {
                // The selection is lazy, so every enumeration parses a fresh TemplateString for
                // each expression.
                if (Assignments != null)
                    return Assignments.Select(a => new TemplateString(a.Expression, FlowScriptContext.LatestVersion));
                else
                    return Enumerable.Empty<TemplateString>();
            }
        }

        public bool SearchForText(SearchCondition searchTerm, out SearchMatch? matchingText)
        {
            foreach (var a in Assignments ?? Array.Empty<Assignment>())
            {
                // The target name is matched as a symbol name before the expression text; the
                // first hit in either field of any assignment ends the search.
                if (WorkflowSearch.TryMatchString(a.TargetVariable, searchTerm, symbolName: true, out matchingText)) return true;
                if (WorkflowSearch.TryMatchString(a.Expression, searchTerm, out matchingText)) return true;
            }
            // With no match, the out value is cleared to null.
            matchingText = null;
            return false;
        }
    }
}
