/*
 * Static text shown in a user step: holds a localized text, asks for two layout columns, reports
 * problems from the base instruction and from the text's template, and matches searches against
 * the hide condition or the text.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
	[System.Serializable]
	[FriendlyName("Static Text")]
	[System.ComponentModel.Design.HelpKeyword("flow-studio/applications/workflow/user-step/static-text")]
	[XmlType("TextMessage")]
	public class StaticTextInstruction : InstructionBase
	{
		[ElbeRix.Controls.PropertyGrid.UnlocalizedCategory("Appearance")]
		public DesignerLocalizedString Text { get; set; }

		public override int WantedColumnSpan => 2;

		public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
		{
			await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
			{
				yield return problem;
			}
			
			// Template problems are re-tagged against this instruction and its Text property, so
			// each one points at the field that caused it.
			await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Text, variableSpace, parent))
			{
				yield return problem.ToInstructionProblem(this, nameof(Text));
			}
		}

		public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
		{
			// The hide condition is tried first; the Text is searched only when it has no match.
			if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out matchingText)
			    || DesignerWorkflowSearch.TryMatchString(Text, searchTerm, out matchingText))
			{
				return true;
			}

			// Clears whatever the failed attempts left in the out value.
			matchingText = null;
			return false;
		}
	}
}
