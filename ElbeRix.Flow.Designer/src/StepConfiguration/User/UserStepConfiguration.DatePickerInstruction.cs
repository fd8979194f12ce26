/*
 * Defines the date input instruction of a user step, which holds a prompt, a template default
 * value, an empty-input flag and a reload merge strategy. It adds problem checks and text search
 * over the prompt and default value to those of the base input instruction. Problems come in this
 * order: base, then prompt, then default value. Search tries the prompt, then the default value,
 * then the base.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Search;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [System.Serializable]
    [XmlType(TypeName = "InputDate")]
    [FriendlyName("Date Input")]
    [System.ComponentModel.Design.HelpKeyword("flow-studio/applications/workflow/user-step/date-input")]
    public class DatePickerInstruction : InputInstructionBase, IInstructionWithPrompt
    {
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Default Value")]
        [EditAsTemplateString]
        public string DefaultValue { get; set; }

        [Category("Behaviour")]
        [FriendlyName("Allow Empty Input")]
        public bool AllowEmpty { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Merge Behavior")]
        public ReloadMergeStrategy ReloadMergeStrategy { get; set; } 

        /// <summary>
        /// Problems are streamed lazily, so callers see each one as soon as it is found.
        /// </summary>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (WorkflowProblem problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }

            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
            {
                // Each problem is tagged with this instruction and the property name, so it points
                // at the prompt field.
                yield return problem.ToInstructionProblem(this, "Prompt");
            }

            // The plain string is wrapped in a TemplateString so it gets the same checks as the
            // prompt.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(DefaultValue), variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, "DefaultValue");
            }
        }

        /// <summary>
        /// Returns on the first match, so a prompt hit hides any match further down.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
                return true;

            if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
                return true;

            // Reached only when neither own property matches, so the match result comes from the
            // base.
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
