using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// A problem a connector step finds in its own configuration; the Studio lists it as a blocker or a warning.
    /// </summary>
    public class TaskConfigurationError
    {
        public TaskConfigurationError(string text, bool isBlocker = true, object source = null)
        {
            Text = text;
            IsBlocker = isBlocker;
            Source = source;
        }

        public string Text { get; }

        public bool IsBlocker { get; }

        /// <summary>What the error is about, where the caller names it.</summary>
        public object Source { get; }
    }

    /// <summary>
    /// A variable the step uses that the workflow does not have.
    /// </summary>
    public class UnknownVariableTaskConfigurationError : TaskConfigurationError
    {
        public UnknownVariableTaskConfigurationError(string variableName, string text, bool isBlocker = true)
            : base(text, isBlocker)
        {
            VariableName = variableName;
        }

        public string VariableName { get; }
    }

    public static class TemplateStringErrorExtensions
    {
        /// <summary>
        /// The expression errors of a template whose result is text, as configuration errors.
        /// </summary>
        public static IEnumerable<TaskConfigurationError> FindErrorsForStringOutput(this TemplateString template, IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            try
            {
                template.CheckExpressionsForStringOutput(variableSpace, scopeOrNull).AsTask().GetAwaiter().GetResult();
            }
            catch (FlowScriptException e)
            {
                return new[] { new TaskConfigurationError("Expression Error: " + e.Message) };
            }
            return new TaskConfigurationError[0];
        }
    }
}
