/*
 * Configures a user-step list presentation that shows the rows of a table variable, with template
 * strings for the prompt, row texts, hyperlink and item style, and an optional column to group
 * rows by. Validation yields problems lazily in a fixed order: base-class problems first, then
 * checks on the table source and group column, then template-string analysis. A missing or
 * unresolvable source ends validation early, so later checks only run against a resolved table.
 * Text search tries the fields in order and stops at the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
  [ Serializable, HelpKeyword("flow-studio/applications/workflow/user-step/list-presentation") ]
  [ FriendlyName("List Presentation") ]
  [ XmlType("ListPresentation") ]
  public class ListPresentationInstruction : InstructionBase
  {
    [ UnlocalizedCategory("Appearance") ]
    public DesignerLocalizedString Prompt { get; set; }

    /// <summary>
    /// The row templates are scoped to Source, and FindTemplateStringProblems analyzes them against
    /// that table, unlike Prompt.
    /// </summary>
    [ UnlocalizedCategory("Appearance") ]
    [ FriendlyName("Large Row Text") ]
    [ VariableStringScope("Source") ]
    public DesignerLocalizedString LargeText { get; set; }

    [ UnlocalizedCategory("Appearance") ]
    [ FriendlyName("Small Row Text") ]
    [ VariableStringScope("Source") ]
    public DesignerLocalizedString SmallText { get; set; }

    [ UnlocalizedCategory("Appearance") ]
    [ FriendlyName("Row Hyperlink Template") ]
    [ VariableStringScope("Source") ]
    public DesignerLocalizedString HyperlinkTemplate { get; set; }

    [ EditAsTemplateString ]
    [ VariableStringScope("Source") ]
    [ UnlocalizedCategory("Style") ]
    [ ToolTipText("Available colors are GREEN, RED, YELLOW, BLUE and PURPLE")]
    [ FriendlyName("Item Style") ]
    public string ItemStyle { get; set; }

    /// <summary>
    /// Holds a column key of the Source table, and FindProblemsAsync checks that key against the
    /// table's members.
    /// </summary>
    [ UnlocalizedCategory("Appearance") ]
    [ FriendlyName("Group Rows by") ]
    [ IsDataSetColumn(true, "Source")]
    public string GroupFieldId { get; set; }

    public override int WantedColumnSpan => 4;

    [ UnlocalizedCategory("\tData Source") ]
    [ FriendlyName("Table Variable")]
    [ IsDataSetReference(true)]
    public DesignerVariableUsage Source { get; set; }

    public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace,
      ImageItem parent)
    {
      await foreach (var p in base.FindProblemsAsync(variableSpace, parent))
        yield return p;

      // Stopping here keeps the null Source from reaching CanResolve and Resolve below.
      if (Source is null)
      {
        yield return WorkflowProblem.Blocker("List Presentation requires a Table Variable to be be selected", parent)
          .ToInstructionProblem(this, nameof(Source));
        yield break;
      }

      // An unresolvable table also stops validation, so Resolve below is only reached for a
      // resolvable Source.
      if (!variableSpace.CanResolve(Source))
      {
        yield return WorkflowProblem
          .Blocker($"Table variable {Source} cannot be resolved.", parent).ToInstructionProblem(this, nameof(Source));
        yield break;
      }

      var table = variableSpace.Resolve<TableVariable>(Source);
      // A null or empty group field means no grouping and skips the column checks.
      if (!String.IsNullOrEmpty(GroupFieldId))
      {
        // The indexer in the else branch is only reached once the key is known to exist, and a
        // missing key yields one blocker without the simplicity check.
        if (!table.Members.ContainsKey(GroupFieldId))
        {
          yield return WorkflowProblem.Blocker($"Group field {GroupFieldId} is not a part of data set {Source}", parent)
            .ToInstructionProblem(this, nameof(GroupFieldId));
        }
        else if (!table.Members[GroupFieldId].IsSimple())
        {
          yield return WorkflowProblem.Blocker($"Group field {GroupFieldId} is not a simple value", parent)
            .ToInstructionProblem(this, nameof(GroupFieldId));
        }
      }

      // Template problems are still reported when the group field has blockers, but only once
      // Source has resolved.
      await foreach (var p in FindTemplateStringProblems(variableSpace, parent))
        yield return p;
    }

    /// <summary>
    /// Concat keeps the order Prompt, LargeText, SmallText, HyperlinkTemplate, and each problem is
    /// tagged with the name of the property it came from. Prompt is analyzed without Source, and
    /// the three row templates with it.
    /// </summary>
    private IAsyncEnumerable<WorkflowProblem> FindTemplateStringProblems(IVariableSpace variableSpace,
      ImageItem parent) =>
      TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent)
        .Select(p => p.ToInstructionProblem(this, nameof(Prompt)))
        .Concat(TemplateStringAnalysis
          .FindProblemsAsync(LargeText, variableSpace, Source, parent)
          .Select(p => p.ToInstructionProblem(this, nameof(LargeText)))
        )
        .Concat(TemplateStringAnalysis
          .FindProblemsAsync(SmallText, variableSpace, Source, parent)
          .Select(p => p.ToInstructionProblem(this, nameof(SmallText)))
        )
        .Concat(TemplateStringAnalysis
          .FindProblemsAsync(HyperlinkTemplate, variableSpace, Source, parent)
          .Select(p => p.ToInstructionProblem(this, nameof(HyperlinkTemplate))));

    /// <summary>
    /// The first field that matches wins, and its match is returned, so earlier fields take
    /// priority over later ones.
    /// </summary>
    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
    {
      if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out matchingText))
        return true;
      if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
        return true;
      if (DesignerWorkflowSearch.TryMatchString(LargeText, searchTerm, out matchingText))
        return true;
      if (DesignerWorkflowSearch.TryMatchString(SmallText, searchTerm, out matchingText))
        return true;
      if (DesignerWorkflowSearch.TryMatchString(HyperlinkTemplate, searchTerm, out matchingText))
        return true;
      // Source or its usage being null passes null to the matcher rather than throwing.
      if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText))
        return true;
      // When nothing matched, the out value is reset to null so no partial result from the tries
      // above is returned.
      matchingText = null;
      return false;
    }
  }
}
