/*
 * Defines a data-grid column whose value comes from a template string rather than a stored field.
 * Problem finding checks that template against the row's variable space and reports blockers when
 * it is empty, has template-level problems, or does not return a simple variable. Text search
 * looks in the template first, then falls back to the base column search.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    [Serializable]
    public class ComputedColumnConfiguration : ColumnConfiguration
    {
        [FriendlyName("Value Template")]
        public string ValueExpression { get; set; }

        public bool Hidden { get; set; }

        [FriendlyName("Match with Barcode")]
        public bool MatchWhenScanningBarcode { get; set; }

        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, ImageItem parent)
        {
            // A null or empty template yields one blocker and skips analysis, since there is
            // nothing to parse.
            if (string.IsNullOrEmpty(ValueExpression))
            {
                yield return WorkflowProblem.Blocker("There must be a value expression", parent);
            }
            else
            {
                TemplateString expression = ValueExpression.ToTemplateString();
                // Template problems are passed through first, before the return-type check.
                await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(expression, rowSpace, parent))
                {
                    yield return problem;
                }
                // A null return variable also fails this type test, so an unresolvable template
                // gets this blocker as well.
                if (!((await expression.TryGetReturnVariableOrNull(rowSpace)) is SimpleVariable))
                {
                    yield return WorkflowProblem.Blocker("Value Template must return a simple value.", parent);
                }
            }
        }

        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // A match in the template wins; otherwise the base search decides and sets
            // matchingText.
            if (WorkflowSearch.TryMatchString(ValueExpression, searchTerm, out matchingText))
            {
                return true;
            }

            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
