/*
 * Configures a workflow user step that lists the rows of a table variable for the user to pick
 * from, with its settings grouped by category for the property grid. The step yields one variable
 * under its target name: either the source table in row form, or the value of the result
 * transformation expression evaluated over that table. Problem finding runs the base checks first,
 * then checks the source table, the barcode match columns and the grouping column, and then each
 * template string in a fixed order. Text search tries the step's own text fields in sequence and
 * falls back to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

[Serializable]
[FriendlyName("List Selection Input")]
[HelpKeyword("flow-studio/applications/workflow/user-step/list-selection-input")]
public class ListSelection : InputInstructionBase, IInstructionWithPrompt
{
    /// <summary>
    /// Backing field, so that setting the expression can also raise the target type change.
    /// </summary>
    private string resultTransformationExpression;

    /// <summary>
    /// Table whose rows are offered, and the scope that the VariableStringScope properties below
    /// resolve their names against.
    /// </summary>
    [UnlocalizedCategory("\tData Source")]
    [FriendlyName("Table Variable")]
    [IsDataSetReference(true)]
    public DesignerVariableUsage Source { get; set; }

    [UnlocalizedCategory("\tData Source")]
    [FriendlyName("Default Selection")]
    [VariableStringScope(nameof(Source))]
    [EditAsTemplateString]
    public string DefaultSelectionExpression { get; set; }

    [UnlocalizedCategory("\tData Source")]
    [FriendlyName("Result Transformation")]
    [VariableStringScope(nameof(Source))]
    [EditAsTemplateString]
    public string ResultTransformationExpression
    {
        get => resultTransformationExpression;
        set
        {
            resultTransformationExpression = value;
            // Raised on every assignment, even when the value is unchanged, because the kind of
            // yielded variable depends on whether a transformation is set.
            OnTargetTypeChanged();
        }
    }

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

    [EditAsTemplateString]
    [VariableStringScope(nameof(Source))]
    [UnlocalizedCategory("Appearance")]
    [ToolTipText("Available colors are GREEN, RED, YELLOW, BLUE and PURPLE")]
    [FriendlyName("Item Style")]
    public string ItemStyle { get; set; }

    public override int WantedColumnSpan => 4;

    [UnlocalizedCategory("Appearance")]
    [FriendlyName("Group Rows By")]
    [IsDataSetColumn(true, nameof(Source))]
    public string GroupFieldId { get; set; }

    [ToolTipText("Only affects OLD clients")]
    [UnlocalizedCategory("Appearance")]
    [FriendlyName("Show Automatically")]
    public bool AutoShow { get; set; }

    [ToolTipText("Only affects NEW clients")]
    [UnlocalizedCategory("Appearance")]
    [FriendlyName("Inline Option")]
    public ListSelectionInlineOption InlineOption { get; set; }

    [UnlocalizedCategory("Barcode Scanning")]
    [FriendlyName("Match By")]
    public ListSelectionScanStrategy MatchStrategy { get; set; }

    /// <summary>
    /// Read only when MatchStrategy is SearchSpecificColumns; a null list is allowed there and
    /// produces a warning.
    /// </summary>
    [UnlocalizedCategory("Barcode Scanning")]
    [FriendlyName("Match Columns")]
    public List<string> MatchColumns { get; set; }

    [UnlocalizedCategory("Behaviour")]
    [FriendlyName("Allow Empty Input")]
    public bool AllowEmpty { get; set; }

    [UnlocalizedCategory("Reloading")]
    [FriendlyName("Selection Reload Behavior")]
    public ReloadStrategy ReloadStrategy { get; set; }

    /// <summary>
    /// Yields nothing when Source is null or cannot be resolved, or when the transformation
    /// evaluates to null; otherwise yields exactly one variable.
    /// </summary>
    internal override async IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
    {
        if (Source != null && variableSpace.CanResolve(Source))
        {
            TableVariable tableVariable = variableSpace.Resolve<TableVariable>(Source);
            // A null or empty expression means no transformation, so the selected row itself is
            // the result.
            if (string.IsNullOrEmpty(ResultTransformationExpression))
            {
                yield return tableVariable.ToRowVariable(Target);
            }
            else
            {
                // Evaluated in a subspace built from the table, so the expression can refer to the
                // table's columns alongside the outer variables.
                WorkflowVariable transformedValue = await new TemplateString(ResultTransformationExpression).TryGetReturnVariableOrNull(tableVariable.ToVariableSubspace(variableSpace));
                if (transformedValue != null)
                {
                    // Renamed so that later steps find the transformed value under this step's
                    // Target name.
                    yield return transformedValue.CloneAndRename(Target);
                }
            }
        }
    }

    /// <summary>
    /// Reported as TABLE whatever ResultTransformationExpression holds.
    /// </summary>
    internal override WorkflowVariable.VariableType TargetType => WorkflowVariable.VariableType.TABLE;

    public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
    {
        await foreach (WorkflowProblem p in base.FindProblemsAsync(variableSpace, parent))
        {
            yield return p;
        }
        // Only one of the three branches applies, so the column checks run only when the table
        // actually resolves.
        if (Source == null)
        {
            yield return WorkflowProblem.Blocker("List Selection Input requires a Table Variable to be be selected", parent).ToInstructionProblem(this, nameof(Source));
        }
        else if (!variableSpace.CanResolve(Source))
        {
            yield return WorkflowProblem.Blocker($"Table Variable '{Source}' cannot be resolved", parent).ToInstructionProblem(this, nameof(Source));
        }
        else
        {
            TableVariable source = variableSpace.Resolve<TableVariable>(Source);
            // Passes if any listed column exists in the table: with members Id and Name, ["Code"]
            // warns but ["Code", "Id"] does not.
            if (MatchStrategy == ListSelectionScanStrategy.SearchSpecificColumns && (MatchColumns == null || !MatchColumns.Any((string c) => source.Members.ContainsKey(c))))
            {
                yield return WorkflowProblem.Warning("No barcode match columns have been specified.", parent);
            }
            // An empty group field means no grouping, so nothing is checked.
            if (!string.IsNullOrEmpty(GroupFieldId))
            {
                if (!source.Members.ContainsKey(GroupFieldId))
                {
                    yield return WorkflowProblem.Blocker($"Group field {GroupFieldId} is not a part of data set {Source}", parent).ToInstructionProblem(this, "GroupFieldId");
                }
                else if (!source.Members[GroupFieldId].IsSimple())
                {
                    yield return WorkflowProblem.Blocker("Group field " + GroupFieldId + " is not a simple value", parent).ToInstructionProblem(this, "GroupFieldId");
                }
            }
        }
        // Runs even when Source is missing or unresolved, so template errors are reported together
        // with source errors.
        await foreach (WorkflowProblem p2 in FindTemplateStringProblems(variableSpace, parent))
        {
            yield return p2;
        }
    }

    /// <summary>
    /// Prompt is checked without the Source scope, while both row texts, the default selection and
    /// the item style are checked against Source. Only some of the results are tied to a property
    /// name through ToInstructionProblem.
    /// </summary>
    private async IAsyncEnumerable<WorkflowProblem> FindTemplateStringProblems(IVariableSpace variableSpace, ImageItem parent)
    {
        await foreach (InstructionProblem p in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent).Select((WorkflowProblem p) => p.ToInstructionProblem(this, "Prompt")))
        {
            yield return p;
        }
        await foreach (InstructionProblem p3 in TemplateStringAnalysis.FindProblemsAsync(LargeText, variableSpace, Source, parent).Select((WorkflowProblem p) => p.ToInstructionProblem(this, "LargeText")))
        {
            yield return p3;
        }
        await foreach (InstructionProblem p4 in TemplateStringAnalysis.FindProblemsAsync(SmallText, variableSpace, Source, parent).Select((WorkflowProblem p) => p.ToInstructionProblem(this, "SmallText")))
        {
            yield return p4;
        }
        // DefaultSelectionExpression and ItemStyle are plain strings, so they are wrapped in a
        // TemplateString before analysis.
        await foreach (WorkflowProblem p5 in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(DefaultSelectionExpression), variableSpace, Source, parent))
        {
            yield return p5;
        }
        await foreach (WorkflowProblem p6 in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(ItemStyle), variableSpace, Source, parent))
        {
            yield return p6;
        }
        // The transformation is optional, so it is analysed only when set, using the check for
        // expressions that produce an output value.
        if (!string.IsNullOrEmpty(ResultTransformationExpression))
        {
            await foreach (InstructionProblem p7 in TemplateStringAnalysis.FindProblemsForTrinketOutput(new TemplateString(ResultTransformationExpression), variableSpace, parent, Source).Select((WorkflowProblem p) => p.ToInstructionProblem(this, "ResultTransformationExpression")))
            {
                yield return p7;
            }
        }
    }

    /// <summary>
    /// Returns at the first field that matches, so the order of checks decides which match is
    /// reported in matchingText.
    /// </summary>
    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
    {
        if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
        {
            return true;
        }
        DesignerVariableUsage source = Source;
        // The source variable's name is matched as a regular expression rather than literally; a
        // null Source or usage passes null.
        if (WorkflowSearch.TryMatchString(source?.VariableUsage?.ToString(), searchTerm, matchLiterally: false, treatMeAsRegex: true, out matchingText))
        {
            return true;
        }
        if (WorkflowSearch.TryMatchString(DefaultSelectionExpression, searchTerm, out matchingText))
        {
            return true;
        }
        if (WorkflowSearch.TryMatchString(ResultTransformationExpression, searchTerm, out matchingText))
        {
            return true;
        }
        if (DesignerWorkflowSearch.TryMatchString(LargeText, searchTerm, out matchingText))
        {
            return true;
        }
        if (DesignerWorkflowSearch.TryMatchString(SmallText, searchTerm, out matchingText))
        {
            return true;
        }
        if (WorkflowSearch.TryMatchString(GroupFieldId, searchTerm, out matchingText))
        {
            return true;
        }
        // Fields not checked here are left to the base class, which also sets matchingText when
        // nothing above matched.
        return base.SearchForText(searchTerm, out matchingText);
    }
}
