/*
 * A designer step configuration holding a prompt, a default value, an empty-input flag and a
 * reload merge strategy, edited through the property grid. Problem checking streams the base
 * class's problems first, then template-string problems for the prompt and the default value, each
 * tagged with the property it came from. Text search tries the prompt, then the default value,
 * then the base search, and stops at the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using WeifenLuo.WinFormsUI.Docking;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Numeric Input")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/numeric-input")]
    public class NumericInput : InputInstructionBase, IInstructionWithPrompt
    {
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [UnlocalizedCategory("Appearance")]
        [EditAsTemplateString]
        [FriendlyName("Default Value")]
        public string DefaultValue { get; set; }

        [UnlocalizedCategory("Behaviour")]
        [FriendlyName("Allow Empty Input")]
        public bool AllowEmpty { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Merge Behavior")]
        public ReloadMergeStrategy ReloadMergeStrategy { get; set; }


        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
                yield return problem;

            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(Prompt));

            // The default value is stored as a plain string, so it is wrapped in a TemplateString
            // under the Salzach script version to be analysed the same way as the prompt.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(new TemplateString(DefaultValue, FlowScriptVersion.Salzach), variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(DefaultValue));
        }

        /// <summary>
        /// Each attempt overwrites matchingText, so when nothing matches here, the caller receives
        /// whatever the base search sets.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
                return true;

            if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
                return true;

            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
