/*
 * Defines a designer step that shows the rows of a table variable for the user to select several
 * of them, and uses property-grid attributes to group and edit its settings. FindProblemsAsync
 * yields the base problems first, then checks the source table, the barcode match columns and the
 * group field, and last the template strings. GetYieldedVariables offers the step's result as the
 * source table passed through CloneAndRename under the Target name, so later steps resolve it with
 * the source's columns. SearchForText tests the step's texts in a fixed order and then falls back
 * to the base search.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using static ElbeRix.Flow.Designer.Analysis.TemplateStringAnalysis;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("List Multi-Selection Input")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/list-multi-selection-input")]
    public class MultiListSelection : InputInstructionBase, IInstructionWithPrompt
    {
        /// <summary>
        /// Several other properties point at this one through nameof(Source), so their column
        /// pickers and template strings are scoped to this table's columns.
        /// </summary>
        [UnlocalizedCategory("\tData Source")]
        [FriendlyName("Table Variable")]
        [IsDataSetReference(true)]
        public DesignerVariableUsage Source { get; set; } = null;

        public override int WantedColumnSpan { get { return 4; } }

        /// <summary>
        /// Checked in FindTemplateStringProblems as a template string scoped to Source, but its
        /// problems are not tied to this property the way Prompt's are.
        /// </summary>
        [UnlocalizedCategory("\tData Source")]
        [FriendlyName("Default Selection")]
        [VariableStringScope(nameof(Source))]
        [EditAsTemplateString]
        public string DefaultSelectionExpression { get; set; }

        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [VariableStringScope(nameof(Source))]
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Large Row Text")]
        public DesignerLocalizedString LargeText { get; set; }

        [VariableStringScope(nameof(Source))]
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Small Row Text")]
        public DesignerLocalizedString SmallText { get; set; }

        /// <summary>
        /// When set, this must name a column of Source that holds a simple value; null or empty
        /// skips both checks.
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Group Rows By")]
        [IsDataSetColumn(true, nameof(Source))]
        public string GroupFieldId { get; set; }

        [ToolTipText("Only affects OLD clients")]
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Show Automatically")]
        public bool AutoShow { get; set; } = false;

        [ToolTipText("Only affects NEW clients")]
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Inline Option")]
        public ListSelectionInlineOption InlineOption { get; set; }

        [EditAsTemplateString]
        [VariableStringScope(nameof(Source))]
        [Category("Appearance")]
        [ToolTipText("Available colors are GREEN, RED, YELLOW, BLUE and PURPLE")]
        [FriendlyName("Item Style")]
        public string ItemStyle { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Selection Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        [UnlocalizedCategory("Barcode Scanning")]
        [FriendlyName("Match By")]
        public ListSelectionScanStrategy MatchStrategy { get; set; }

        /// <summary>
        /// Read only when MatchStrategy is SearchSpecificColumns; in that case a null list produces
        /// a warning.
        /// </summary>
        [UnlocalizedCategory("Barcode Scanning")]
        [FriendlyName("Match Columns")]
        public List<string> MatchColumns { get; set; } = null;

        /// <summary>
        /// When Source is unset or cannot be resolved, no variable is yielded and no error is
        /// raised here; FindProblemsAsync reports that case as a blocker instead.
        /// </summary>
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            // CanResolve must come before Resolve, so Resolve only ever sees a usage that the
            // variable space accepts.
            if (Source != null && variableSpace.CanResolve(Source))
            {
                var source = variableSpace.Resolve<TableVariable>(Source);
                return Monads.Yield<WorkflowVariable>(source.CloneAndRename(Target)).ToAsyncEnumerable();
            }
            return AsyncEnumerable.Empty<WorkflowVariable>();
        }

        /// <summary>
        /// Table matches the kind of variable that GetYieldedVariables yields.
        /// </summary>
        internal override WorkflowVariable.VariableType TargetType => WorkflowVariable.VariableType.Table;

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (WorkflowProblem p in base.FindProblemsAsync(variableSpace, parent))
                yield return p;
            // These branches exclude each other, so the column checks below only run once Source
            // resolves, because they need the resolved table's Members.
            if (Source == null)
                yield return WorkflowProblem.Blocker("List Presentation requires a Table Variable to be be selected", parent).ToInstructionProblem(this, nameof(Source));
            else if (!variableSpace.CanResolve(Source))
                yield return WorkflowProblem.Blocker($"Table variable {Source} cannot be resolved.", parent);
            else
            {
                TableVariable source = variableSpace.Resolve<TableVariable>(Source);
                if (MatchStrategy == ListSelectionScanStrategy.SearchSpecificColumns)
                {
                    // Warns unless at least one listed column exists in the table. For example,
                    // ["Code","Name"] on a table with only Name passes, while ["Code"] warns. An
                    // empty list also warns because Any returns false.
                    if (MatchColumns == null || !MatchColumns.Any(c => source.Members.ContainsKey(c)))
                        yield return WorkflowProblem.Warning("No barcode match columns have been specified.", parent);
                }
                if (!string.IsNullOrEmpty(GroupFieldId))
                {
                    if (!source.Members.ContainsKey(this.GroupFieldId))
                        yield return WorkflowProblem.Blocker($"Group field {this.GroupFieldId} is not a part of data set {Source}", parent).ToInstructionProblem(this, nameof(GroupFieldId));
                    else if (!source.Members[this.GroupFieldId].IsSimple())
                        yield return WorkflowProblem.Blocker($"Group field {this.GroupFieldId} is not a simple value", parent).ToInstructionProblem(this, nameof(GroupFieldId));
                }
            }

            // Runs whatever the Source checks found, even when Source is null, so template
            // problems are still reported alongside a missing table.
            await foreach (WorkflowProblem tp in FindTemplateStringProblems(variableSpace, parent))
                yield return tp;
        }

        private async IAsyncEnumerable<WorkflowProblem> FindTemplateStringProblems(IVariableSpace variableSpace, ImageItem parent)
        {
            // Prompt is checked without Source, while LargeText and SmallText pass Source so their
            // placeholders can name row columns. Each problem is mapped to its property through
            // ToInstructionProblem.
            await foreach (InstructionProblem p in Prompt.FindProblemsAsync(variableSpace, parent).Select(p => p.ToInstructionProblem(this, nameof(Prompt))))
                yield return p;

            await foreach (InstructionProblem p in LargeText.FindProblemsAsync(variableSpace, Source, parent).Select(p => p.ToInstructionProblem(this, nameof(LargeText))))
                yield return p;

            await foreach (InstructionProblem p in SmallText.FindProblemsAsync(variableSpace, Source, parent).Select(p => p.ToInstructionProblem(this, nameof(SmallText))))
                yield return p;

            // DefaultSelectionExpression and ItemStyle are wrapped in new TemplateString objects,
            // and their problems are yielded without being mapped to a property.
            await foreach (var p in new TemplateString(DefaultSelectionExpression).FindProblemsAsync(variableSpace, Source, parent))
                yield return p;

            await foreach (var p in new TemplateString(ItemStyle).FindProblemsAsync(variableSpace, Source, parent))
                yield return p;
        }

        /// <summary>
        /// Stops at the first hit in this order: prompt, source variable, default selection, large
        /// text, small text, group field, then the base search. matchingText comes from the check
        /// that succeeded. ItemStyle and MatchColumns are not searched here.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
                return true;

            // The null-conditional chain passes null when Source or its VariableUsage is missing.
            // Only this check sets matchVariableNameStart.
            if (WorkflowSearch.TryMatchString(this.Source?.VariableUsage?.ToString(), searchTerm, matchVariableNameStart: true, matchingText: out matchingText))
                return true;

            if (WorkflowSearch.TryMatchString(DefaultSelectionExpression, searchTerm, out matchingText))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(LargeText, searchTerm, out matchingText))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(SmallText, searchTerm, out matchingText))
                return true;

            if (WorkflowSearch.TryMatchString(GroupFieldId, searchTerm, out matchingText))
                return true;

            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
