/*
 * Turns validation failures of template strings, localized strings, script expressions and script
 * programs into WorkflowProblem blockers attached to a canvas ImageItem. Each async iterator runs
 * one engine check, catches any exception and yields its message as a blocker, so most checks add
 * zero or one problem; the expression path can add several. The params overloads flatten the
 * results for each item into one stream in argument order. Nothing runs until the caller
 * enumerates the returned stream.
 */
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>
    /// Heuristics for finding erroneus template strings and .net code in actions.
    /// </summary>
    public static class TemplateStringAnalysis
    {
        /// <summary>
        /// A null scopeOrNull is passed straight through to the string-output check; the shorter
        /// overload below relies on this.
        /// </summary>
        public static async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(this TemplateString templateString, IVariableSpace variableSpace, VariableUsage scopeOrNull, ImageItem parent)
        {
            // The message is stored rather than yielded from the catch because C# does not allow
            // yield return inside a try block that has a catch clause; the same pattern recurs in
            // every check below.
            string error = null;
            try
            {
                await templateString.CheckExpressionsForStringOutput(variableSpace, scopeOrNull);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            if (error != null)
                yield return WorkflowProblem.Blocker(error, parent);
        }

        /// <summary>
        /// Same capture-and-report shape as the string-output check, but it validates for trinket
        /// output, and scopeOrNull is optional and comes last here.
        /// </summary>
        public static async IAsyncEnumerable<WorkflowProblem> FindProblemsForTrinketOutput(this TemplateString templateString, IVariableSpace variableSpace, ImageItem parent, VariableUsage scopeOrNull = null)
        {
            string error = null;
            try
            {
                await templateString.CheckExpressionsForTrinketOutput(variableSpace, scopeOrNull);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            if (error != null)
                yield return WorkflowProblem.Blocker(error, parent);
        }

        public static IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(this TemplateString templateString, IVariableSpace variableSpace, ImageItem parent)
            => templateString.FindProblemsAsync(variableSpace, null, parent);

        public static async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(this DesignerLocalizedString str, IVariableSpace variableSpace, VariableUsage scopeOrNull, ImageItem parent)
        {
            string error = null;
            try
            {
                await str.CheckExpressions(variableSpace, scopeOrNull);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            if (error != null)
                yield return WorkflowProblem.Blocker(error, parent);
        }

        public static IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(this DesignerLocalizedString str, IVariableSpace variableSpace, ImageItem parent)
            => str.FindProblemsAsync(variableSpace, null, parent);

        /// <summary>
        /// Strings are checked in array order; an empty array gives an empty stream, and a string
        /// without errors adds nothing.
        /// </summary>
        public static IAsyncEnumerable<WorkflowProblem> FindTemplateStringProblems(IVariableSpace variableSpace, ImageItem parent, VariableUsage scopeOrNull, params DesignerLocalizedString[] localizedStrings)
            => localizedStrings.ToAsyncEnumerable().SelectMany(s => s.FindProblemsAsync(variableSpace, scopeOrNull, parent));

        /// <summary>
        /// Each raw string is wrapped in a new TemplateString, so callers can pass plain text.
        /// </summary>
        public static IAsyncEnumerable<WorkflowProblem> FindTemplateStringProblems(IVariableSpace variableSpace, ImageItem parent, VariableUsage scopeOrNull, params string[] templateStrings)
            => templateStrings.ToAsyncEnumerable().SelectMany(s => new TemplateString(s).FindProblemsAsync(variableSpace, scopeOrNull, parent));

        public static async IAsyncEnumerable<WorkflowProblem> FindExpressionProblemsAsync(this FlowScriptExpression expression, IVariableSpace variableSpace, ImageItem parent)
        {
            // A lone variable is only tested for resolvability, and yield break skips the full
            // Check, so such an expression yields at most one problem.
            if (expression.TryGetSingleVariable(out string singleVarName))
            {
                if (!expression.CanResolveVariable(singleVarName, variableSpace))
                {
                    yield return WorkflowProblem.Blocker("Cannot resolve variable '" + singleVarName + "'", parent);
                }
                yield break;
            }
            else if (expression.TryGetSingleDotAccessor(out string dotVarName, out string dotFieldName))
            {
                // The two tests are independent: a missing variable also fails the RecordVariable
                // pattern below, so it yields both the variable and the field blocker.
                if (!variableSpace.ContainsVariable(dotVarName))
                {
                    yield return WorkflowProblem.Blocker("Cannot resolve variable '" + dotVarName + "'", parent);
                }
                // The field counts as found only when the variable is a RecordVariable whose
                // Members has that key. Example: for order.total, where order is a record without
                // total, only the field blocker is yielded.
                if (!(variableSpace.GetVariableOrNull(dotVarName) is RecordVariable v && v.Members.ContainsKey(dotFieldName)))
                {
                    yield return WorkflowProblem.Blocker("Cannot resolve field " + dotFieldName + " on variable '" + dotVarName + "'", parent);
                }
            }

            {
                // Every expression that is not a lone variable reaches this general check,
                // including dot accessors already flagged above, which may add one more blocker.
                string error = null;
                try
                {
                    await expression.Check(variableSpace);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                if (error != null)
                {
                    yield return WorkflowProblem.Blocker(error, parent);
                    yield break;
                }
            }
        }

        public static IAsyncEnumerable<WorkflowProblem> FindExpressionProblemsAsync(WorkflowVariableCollection variableSpace, ImageItem parent, params FlowScriptExpression[] expressions)
            => expressions.ToAsyncEnumerable().SelectMany(e => e.FindExpressionProblemsAsync(variableSpace, parent));

        public static async IAsyncEnumerable<WorkflowProblem> FindProgramProblems(this FlowScriptProgram program, IVariableSpace variableSpace, ImageItem parent)
        {
            string error = null;
            try
            {
                // ConfigureAwait(false) lets the continuation run off the captured synchronization
                // context; the code after it touches only local state.
                await program.Check(variableSpace).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            if (error != null)
                yield return WorkflowProblem.Blocker(error, parent);
        }
    }
}
