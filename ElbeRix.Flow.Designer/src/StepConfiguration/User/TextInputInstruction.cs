/*
 * Defines the designer-side settings for a text input user step, serialized to XML as "InputText"
 * and edited in a property grid through the category and friendly-name attributes. Validation
 * streams the base class's problems first, then template problems found in the prompt and default
 * text, each tagged with its property name. Text search tries the prompt, then the default text,
 * then the base class, and stops at the first match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.CodeDom;

using ElbeRix.Framework;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.DotNet;
using ElbeRix.Flow.Client;
using System.IO.Pipes;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
	/// <summary>
	/// The XML name comes from XmlType rather than the class name, so the class can be renamed
	/// without changing the serialized element name.
	/// </summary>
	[Serializable, XmlType( "InputText" )]
	[FriendlyName("Text Input")]
	[HelpKeyword("flow-studio/applications/workflow/user-step/text-input")]
	public class TextInputInstruction : InputInstructionBase, IInstructionWithPrompt
	{
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// reading.
		/// </summary>
		public TextInputInstruction()
			: base()
		{
		}

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Allow Empty Input")]
		public bool AllowEmpty { get; set; }

		[UnlocalizedCategory("Behaviour")]
		public bool Multiline { get; set; }

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Force Uppercase")]
		public bool ForceUppercase { get; set; }

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Enable Text Correction")]
		public bool EnableSuggestions { get; set; }

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Trim Input Automatically")]
		public bool AutoTrim { get; set; }

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Use Password Mask")]
		public bool PasswordMask { get; set; }

		[UnlocalizedCategory("Behaviour")]
		[FriendlyName("Keyboard Type")]
		public InputKeyboardType KeyboardType { get; set; }

		[UnlocalizedCategory("Appearance")]
		public DesignerLocalizedString Prompt { get; set; }

		[UnlocalizedCategory("Appearance")]
		[FriendlyName("Default Text")]
		public DesignerLocalizedString DefaultText { get; set; }

		[UnlocalizedCategory("Reloading")]
		[FriendlyName("Merge Behavior")]
		public ReloadMergeStrategy ReloadMergeStrategy { get; set; }

		/// <summary>
		/// Callers get base problems first, then prompt problems, then default text problems; the
		/// quoted names passed below match the property names, so renaming a property means
		/// updating them.
		/// </summary>
		public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
			IVariableSpace variableSpace,
			ImageItem parent)
		{
			await foreach (var p in base.FindProblemsAsync(variableSpace, parent))
				yield return p;

			await foreach (var p in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
				yield return p.ToInstructionProblem(this, "Prompt");

			await foreach (var p in TemplateStringAnalysis.FindProblemsAsync(DefaultText, variableSpace, parent))
				yield return p.ToInstructionProblem(this, "DefaultText");
		}

		/// <summary>
		/// When both templates match, the prompt's match is the one returned in matchingText.
		/// </summary>
		public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
		{
			if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
				return true;
			if (DesignerWorkflowSearch.TryMatchString(DefaultText, searchTerm, out matchingText))
				return true;

			// Reached only when neither template matched, so the base class sets both the result
			// and matchingText.
			return base.SearchForText(searchTerm, out matchingText);
		}
	}
}
