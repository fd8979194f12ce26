/*
 * Holds the designer settings for a user input step: a bool to allow failure plus a normal text
 * and a failure text. Problem finding first passes on the base class's problems, then runs
 * template-string analysis on Text and then on FailureText. Search tries the same two texts in
 * that order before falling back to the base search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Framework.Search;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("GPS Location Input")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/gps-location-input")]
    public class LocationInput : InputInstructionBase
    {
        [UnlocalizedCategory("Behaviour")]
        [FriendlyName("Allow Failure")]
        public bool AllowFailure
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Text")]
        public DesignerLocalizedString Text
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Failure Text")]
        public DesignerLocalizedString FailureText
        {
            get;
            set;
        }

        public override int WantedColumnSpan => 4;

        /// <summary>
        /// Every enumeration yields exactly two client types, Web then WindowsCE, which this step
        /// lists as not supported.
        /// </summary>
        public override IEnumerable<ClientTypes> NonSupportedClients
        {
            get
            {
                yield return ClientTypes.Web;
                yield return ClientTypes.WindowsCE;
            }
        }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (WorkflowProblem problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }

            // Each template problem is rewrapped with this instruction and the property name, so a
            // reported problem points at the specific text that caused it.
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(Text, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, nameof(Text));
            }

            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(FailureText, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, nameof(FailureText));
            }
        }

        /// <summary>
        /// The first match wins: Text, then FailureText, then the base search. When neither text
        /// matches, both the result and matchingText come from the base call.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Text, searchTerm, out matchingText))
            {
                return true;
            }

            if (DesignerWorkflowSearch.TryMatchString(FailureText, searchTerm, out matchingText))
            {
                return true;
            }

            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
