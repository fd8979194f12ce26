using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    /// <summary>
    /// Instruction that displays a time picker input.
    /// </summary>
    [Serializable]
    [FriendlyName("Time Input")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/time-input")]
    [XmlType(TypeName = "InputTime")]
    public class TimePickerInstruction : InputInstructionBase, IInstructionWithPrompt
    {
        /// <summary>
        /// Gets or sets the prompt that is displayed when waiting for an answer.
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        /// <summary>
        /// Gets or sets the default value of this instruction.
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Default Value")]
        [EditAsTemplateString]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether an empty input value is allowed.
        /// </summary>
        [Category("Behaviour")]
        [FriendlyName("Allow Empty Input")]
        public bool AllowEmpty { get; set; }

        /// <summary>
        /// Determines how content of this step should be merged when reloading the workflow.
        /// </summary>
        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Merge Behavior")]
        public ReloadMergeStrategy ReloadMergeStrategy { get; set; }

        /// <inheritdoc/>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // Base problems come first, so the list runs from inherited checks to the prompt and
            // then the default value.
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
                yield return problem;
     
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
                yield return problem.ToInstructionProblem(this, "Program");


            // The default value is stored as a plain string but edited as a template, so it is
            // wrapped as a TemplateString for the same variable checks the prompt gets.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(DefaultValue, FlowScriptVersion.Track4GL), variableSpace, parent))
                yield return problem.ToInstructionProblem(this, "DefaultValue");
           
        }

        /// <inheritdoc />
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The first match wins and fills matchingText, so the prompt is checked before the
            // default value.
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
                return true;

            // The default value is a plain string, so it goes through the general WorkflowSearch
            // rather than the designer matcher used for the localized prompt.
            if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
                return true;

            // Inherited text is only searched when neither the prompt nor the default value
            // matched.
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
