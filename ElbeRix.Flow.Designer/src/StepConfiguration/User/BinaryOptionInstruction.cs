/*
 * Describes a two-choice user input edited in the designer: each choice has display text and a
 * stored value, plus a default value and a reload merge setting. Problem analysis runs the base
 * checks first and then checks each of these fields. Text search tries these fields first and
 * falls back to the base search only when none of them match.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using TemplateString = ElbeRix.Flow.Engine.Text.TemplateString;

#endregion

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

/// <summary>
/// XmlSerializer reads and writes this type under the name YesNoQuestion rather than the class
/// name, so changing that name changes which saved elements map to this class.
/// </summary>
[Serializable]
[FriendlyName( "Binary Option Input" )]
[HelpKeyword( "flow-studio/applications/workflow/user-step/binary-option-input" )]
[XmlType("YesNoQuestion")]
public class BinaryOptionInstruction : InputInstructionBase
{

   [UnlocalizedCategory( "Appearance" )]
   [FriendlyName( "Option 1 Text" )]
   public DesignerLocalizedString Option1Text { get; set; }

   [UnlocalizedCategory( "Appearance" )]
   [FriendlyName( "Option 2 Text" )]
   public DesignerLocalizedString Option2Text { get; set; }


   /// <summary>
   /// Unlike the option texts, the value properties are plain strings edited as templates, and
   /// FindProblemsAsync parses them into TemplateString before analysing them.
   /// </summary>
   [UnlocalizedCategory( "Behaviour" )]
   [FriendlyName( "Option 1 Value" )]
   [EditAsTemplateString]
   public String Option1Value { get; set; }

   [UnlocalizedCategory( "Behaviour" )]
   [FriendlyName( "Option 2 Value" )]
   [EditAsTemplateString]
   public String Option2Value { get; set; }

   [UnlocalizedCategory( "Behaviour" )]
   [FriendlyName( "Refuse Option 1" )]
   public Boolean RefuseNegativeAnswer { get; set; }

   [UnlocalizedCategory( "Behaviour" )]
   [FriendlyName( "Default Value" )]
   [EditAsTemplateString]
   public String DefaultValue { get; set; }

   [UnlocalizedCategory( "Reloading" )]
   [FriendlyName( "Merge Behavior" )]
   public ReloadMergeStrategy ReloadMergeStrategy { set; get; }


   /// <summary>
   /// Yields problems lazily: base-class problems first, then Option1Text, Option2Text,
   /// Option1Value, Option2Value and DefaultValue, in that order.
   /// </summary>
   public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync( IVariableSpace variableSpace, ImageItem parent )
   {
      await foreach ( var problem in base.FindProblemsAsync( variableSpace, parent ) )
         yield return problem;

      // Each problem is converted with this instruction and the property name, so the reported
      // problem points at the field that caused it.
      await foreach ( var problem in TemplateStringAnalysis.FindProblemsAsync( Option1Text, variableSpace, parent) )
         yield return problem.ToInstructionProblem( this, "Option1Text" );

      await foreach ( var problem in TemplateStringAnalysis.FindProblemsAsync( Option2Text, variableSpace, parent) )
         yield return problem.ToInstructionProblem( this, "Option2Text" );

      await foreach ( var problem in TemplateStringAnalysis.FindProblemsAsync( TemplateString.Parse(Option1Value), variableSpace, parent) )
         yield return problem.ToInstructionProblem( this, "Option1Value" );

      await foreach ( var problem in TemplateStringAnalysis.FindProblemsAsync( TemplateString.Parse(Option2Value), variableSpace, parent) )
         yield return problem.ToInstructionProblem( this, "Option2Value" );

      await foreach ( var problem in TemplateStringAnalysis.FindProblemsAsync( TemplateString.Parse(DefaultValue), variableSpace, parent) )
         yield return problem.ToInstructionProblem( this, "DefaultValue" );
   }


   /// <summary>
   /// Stops at the first field that matches, checking Option1Text, Option1Value, Option2Text,
   /// Option2Value and DefaultValue in that order, so matchingText describes only that first match.
   /// </summary>
   public override bool SearchForText( SearchCondition searchTerm, out SearchMatch matchingText )
   {
      // Localized texts are matched through DesignerWorkflowSearch, while plain value strings use
      // WorkflowSearch.
      if (DesignerWorkflowSearch.TryMatchString( Option1Text, searchTerm, out matchingText))
         return true;
      if (WorkflowSearch.TryMatchString( Option1Value, searchTerm, out matchingText ))
         return true;
      if (DesignerWorkflowSearch.TryMatchString( Option2Text, searchTerm, out matchingText ))
         return true;
      if (WorkflowSearch.TryMatchString( Option2Value, searchTerm, out matchingText ))
         return true;
      if (WorkflowSearch.TryMatchString( DefaultValue, searchTerm, out matchingText ))
         return true;

      return base.SearchForText( searchTerm, out matchingText );
   }

}
