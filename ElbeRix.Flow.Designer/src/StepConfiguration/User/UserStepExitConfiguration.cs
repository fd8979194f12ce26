namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    using Engine.Model.Variables;
    using Engine.Text;
    using ElbeRix.Flow.Designer.Analysis;
    using ElbeRix.Flow.Designer.CanvasItems;
    using ElbeRix.Flow.Designer.Util;
    using Search;
    using System.Collections.Generic;
    using System;
    using System.Linq;

    /// <summary>
    /// Defines the configuration of a user step exit.
    /// </summary>
    [Serializable]
    public class UserStepExitConfiguration
    {
        /// <summary>The exit's expressions by name ("ExitPriority", "Condition"), for the analysis.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.IReadOnlyDictionary<string, string> Parameters => new System.Collections.Generic.Dictionary<string, string>
        {
            ["ExitPriority"] = Priority.ToString(System.Globalization.CultureInfo.InvariantCulture),
            ["Condition"] = Condition ?? string.Empty
        };

        /// <summary>
        /// The text of the exit. This will be the name of the path after the user
        /// completes the step.
        /// </summary>
        public DesignerLocalizedString Text
        {
            get;
            set;
        }

        /// <summary>
        /// The condition to evaluate to see if the exit is visible in the task's
        /// web view or offered workflow after its completion.
        /// </summary>
        public string Condition
        {
            get;
            set;
        }

        /// <summary>
        /// The order to evaluate this exit. Exits with lower values are evaluated
        /// first. Exits with the same value are evaluated in the order they are
        /// defined.
        /// </summary>
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// True if this is the default exit.
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// True if this exit is always enabled.
        /// </summary>
        public bool IsAlwaysEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Checks the exit condition for problems.
        /// </summary>
        internal IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, UserTaskItem parent)
        {
            // Both sequences are lazy. Nothing is analysed until the caller enumerates the result,
            // and each enumeration runs the analysis again.
            var textProblems = TemplateStringAnalysis.FindProblemsAsync(Text, variableSpace, parent);
            // A condition made of exactly one expression is checked as that expression. Any other
            // condition, including mixed text, is checked as a whole template string.
            var expression = TemplateString.Parse(Condition);

            var conditionProblems = expression.IsSingleExpression
                ? TemplateStringAnalysis.FindExpressionProblemsAsync(expression.GetSingleExpression(), variableSpace, parent)
                : TemplateStringAnalysis.FindProblemsAsync(expression, variableSpace, parent);

            // Text problems are always yielded before condition problems.
            return textProblems.Concat(conditionProblems);
        }
    }
}
