/*
 * Defines a workflow user-step instruction that holds a label, a text and a large-font flag. It
 * adds its two text properties to the designer's problem checks and text search. Problem finding
 * streams the base instruction's problems first, then those in Label, then those in Text.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
   [Serializable]
   [FriendlyName("Labelled Static Text")]
   [HelpKeyword("flow-studio/applications/workflow/user-step/labeled-static-text")]
   public class RecordField : InstructionBase
   {
      [UnlocalizedCategory("Appearance")]
      public DesignerLocalizedString Label { get; set; }

      [UnlocalizedCategory("Appearance")]
      public DesignerLocalizedString Text { get; set; }

      [UnlocalizedCategory("Appearance")]
      [Description("Use Large Font")]
      [FriendlyName("Use Large Font")]
      public bool UseLargeFont { get; set; }

      /// <summary>
      /// Problems from each template are re-tagged with this instruction and the property name, so
      /// each reported problem names the property it came from.
      /// </summary>
      public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
      {
         await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
         {
            yield return problem;
         }

         await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Label, variableSpace, parent))
         {
            yield return problem.ToInstructionProblem(this, "Label");
         }

         await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Text, variableSpace, parent))
         {
            yield return problem.ToInstructionProblem(this, "Text");
         }
      }

      /// <summary>
      /// Checks ConditionToHideTemplate, then Label, then Text, and stops at the first hit. The
      /// hide condition goes through WorkflowSearch, while the localized strings use
      /// DesignerWorkflowSearch.
      /// </summary>
      public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
      {
         if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out matchingText))
         {
            return true;
         }

         if (DesignerWorkflowSearch.TryMatchString(Label, searchTerm, out matchingText))
         {
            return true;
         }

         if (DesignerWorkflowSearch.TryMatchString(Text, searchTerm, out matchingText))
         {
            return true;
         }

         // With no match, callers get false and a null match, whatever the failed attempts wrote.
         matchingText = null;
         return false;
      }
   }
}
