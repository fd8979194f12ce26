/*
 * Configures a designer check-box step: a localized prompt, a default value given as a template
 * string, a must-be-checked flag and a reload merge strategy. Validation streams the base
 * instruction's problems and then template problems found in the prompt and default value, each
 * tagged with the property it came from. Text search tries the prompt, then the default value,
 * then the base fields, stopping at the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Search;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Check Box")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/check-box-input")]
    [XmlType(TypeName = "InputBoolean")]
    public class CheckboxInstruction : InputInstructionBase
    {
        public CheckboxInstruction()
        {
        }

        //////////////////////////////////////////////////////////////////////
        // PROPERTIES
        //////////////////////////////////////////////////////////////////////
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Default Value")]
        [EditAsTemplateString]
        [Description("Either 1 (checked), 0 (not checked) or a variable reference containing the default value (0 or 1).")]
        public string DefaultValue { get; set; }
        [UnlocalizedCategory("Behavior")]
        [FriendlyName("Must Be Checked")]
        public bool MustBeChecked { get; set; }
        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Merge Behavior")]
        public ReloadMergeStrategy ReloadMergeStrategy { get; set; }

        //////////////////////////////////////////////////////////////////////
        // METHODS
        //////////////////////////////////////////////////////////////////////
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // Base problems are yielded before the property-specific ones, which keeps that order
            // in the returned stream.
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
            {
                // Tagging with the property name ties each template problem to Prompt rather than
                // to the step as a whole.
                yield return problem.ToInstructionProblem(this, nameof(Prompt));
            }
            // DefaultValue is a plain string that may hold a variable reference, so it is wrapped
            // in a TemplateString to run the same analysis as the prompt.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(DefaultValue), variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, nameof(DefaultValue));
            }
        }
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
            {
                return true;
            }
            // DefaultValue goes through the general string matcher, not the designer matcher used
            // for the localized prompt.
            if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
            {
                return true;
            }
            // Reached only when neither own property matched; the base search then sets both
            // matchingText and the result.
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
