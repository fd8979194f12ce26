/*
 * Defines a data grid column whose values come from a table: a table expression picks the source
 * rows, and a row text expression and an optional key expression are each resolved against that
 * table's variables. Validation must resolve the table expression in the grid row's variable space
 * first, because the subspace built from the resulting table is what the key and row text
 * expressions are checked in. Text search looks through all three expressions before falling back
 * to the base column's own fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    [Serializable]
    public class ValueListColumnConfiguration : ColumnConfiguration
    {
        [FriendlyName("Table Expression")]
        public string SourceExpression { get; set; }

        [FriendlyName("Row Text")]
        public string RowTextExpression { get; set; }

        [FriendlyName("Key Expression")]
        public string KeyExpression { get; set; }

        /// <summary>
        /// When true, validation reports a blocker unless KeyExpression is non-empty.
        /// </summary>
        [FriendlyName("Output Key Only")]
        public bool SelectKeyOnly { get; set; }

        [FriendlyName("Only editable for new rows")]
        public bool EditableForNew { get; set; }

        [FriendlyName("Match with Barcode")]
        public bool MatchWhenScanningBarcode { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        /// <summary>
        /// Problems are yielded lazily in order: table, key, then row text. A missing or non-table
        /// source ends the sequence early, since no subspace exists for the other checks. Key
        /// problems never stop the row text checks. For example, SelectKeyOnly true with an empty
        /// KeyExpression yields one blocker and then goes on to check the row text.
        /// </summary>
        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable? sourceOrNull, IVariableSpace rowSpace, ImageItem parent)
        {
            if (string.IsNullOrEmpty(SourceExpression))
            {
                yield return WorkflowProblem.Blocker("There must be a table expression.", parent);
                yield break;
            }

            TemplateString sourceTemplate = SourceExpression.ToTemplateString();
            // Problems from this analysis are reported but do not stop validation; the
            // return-variable check below decides whether to continue.
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsForTrinketOutput(sourceTemplate, rowSpace, parent, null))
            {
                yield return problem;
            }

            WorkflowVariable? sourceVar = await sourceTemplate.TryGetReturnVariableOrNull(rowSpace);
            if (sourceVar == null || !sourceVar.IsTable())
            {
                yield return WorkflowProblem.Blocker("Table expression must return a table variable", parent);
                yield break;
            }

            // Key and row text expressions are resolved in this subspace of the table's variables,
            // not in the grid's rowSpace.
            IVariableSpace valueSpace = sourceVar.AsTable().ToVariableSubspace();

            if (SelectKeyOnly && string.IsNullOrEmpty(KeyExpression))
            {
                yield return WorkflowProblem.Blocker("There must be a key expression if the 'Output Key Only' setting is enabled.", parent);
            }

            if (!string.IsNullOrEmpty(KeyExpression))
            {
                var keyTemplate = TemplateString.Parse(KeyExpression);
                await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(keyTemplate, valueSpace, parent))
                {
                    yield return problem;
                }

                WorkflowVariable? keyVar = await keyTemplate.TryGetReturnVariableOrNull(valueSpace);
                // A missing or non-simple key is reported as a blocker, but validation still
                // continues to the row text checks.
                if (keyVar == null || !keyVar.IsSimple())
                {
                    yield return WorkflowProblem.Blocker("The key expression must return a simple value.", parent);
                }
            }

            if (string.IsNullOrEmpty(RowTextExpression))
            {
                yield return WorkflowProblem.Blocker("There must be a row text expression.", parent);
                yield break;
            }

            var textTemplate = RowTextExpression.ToTemplateString();
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(textTemplate, valueSpace, parent))
            {
                yield return problem;
            }

            WorkflowVariable? textVar = await textTemplate.TryGetReturnVariableOrNull(valueSpace);
            if (textVar == null || !textVar.IsSimple())
            {
                yield return WorkflowProblem.Blocker("The row text expression must return a simple value.", parent);
                yield break;
            }
        }

        /// <summary>
        /// Returns the first hit in the order source, row text, key, then base fields. Each later
        /// attempt overwrites matchingText, so a false result carries whatever the base call sets.
        /// </summary>
        public override bool SearchForText(Framework.Search.SearchCondition searchTerm, [NotNullWhen(true)] out Framework.Search.SearchMatch? matchingText)
        {
            if (WorkflowSearch.TryMatchString(SourceExpression, searchTerm, out matchingText)) { return true; }
            if (WorkflowSearch.TryMatchString(RowTextExpression, searchTerm, out matchingText)) { return true; }
            if (WorkflowSearch.TryMatchString(KeyExpression, searchTerm, out matchingText)) { return true; }
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
