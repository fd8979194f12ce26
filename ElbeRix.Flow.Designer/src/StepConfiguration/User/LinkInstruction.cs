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
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    /// <summary>
    /// Represents a generic link instruction.
    /// </summary>
    [XmlType("Link")]
    [Serializable]
    [HelpKeyword("flow-studio/applications/workflow/user-step/link")]
    [FriendlyName("Link")]
    public class LinkInstruction : InstructionBase
    {
        /// <summary>
        /// Supported link types.
        /// </summary>
        public enum LinkType
        {
            /// <summary>
            /// The link leads to a document.
            /// </summary>
            Document,
            /// <summary>
            /// The link leads to a web page.
            /// </summary>
            Web,
            /// <summary>
            /// The link leads to an email address.
            /// </summary>
            Email,
            /// <summary>
            /// The link leads to phone number.
            /// </summary>
            Phone,
            /// <summary>
            /// The link leads to a postal address.
            /// </summary>
            Address
        }

        /// <summary>
        /// The text displayed with large font.
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Large Text")]
        public DesignerLocalizedString LargeText { get; set; }

        /// <summary>
        /// The text displayed with smaller font.
        /// </summary>
        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Small Text")]
        public DesignerLocalizedString SmallText { get; set; }

        /// <summary>
        /// The link uri.
        /// </summary>
        [UnlocalizedCategory("Behaviour")]
        [EditAsTemplateString]
        public DesignerLocalizedString URI { get; set; }

        /// <summary>
        /// Gets or sets the type of the link.
        /// </summary>
        [UnlocalizedCategory("Behaviour")]
        [FriendlyName("Link Type")]
        public LinkType Type { get; set; }

        /// <inheritdoc/>
        public override IEnumerable<ClientTypes> NonSupportedClients
        {
            get
            {
                // The link element is not available on this client, so the designer can flag its
                // use when that client is targeted.
                yield return ClientTypes.WindowsCE;
            }
        }

        /// <inheritdoc/>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // Base-class problems come first, then one pass per text property, so the list reads
            // in that order and each text problem is tagged with the property it came from.
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(LargeText, variableSpace, parent))
            {
                // The property name passed here must match the property name exactly, or the
                // problem cannot be traced back to the field in the property grid.
                yield return problem.ToInstructionProblem(this, "LargeText");
            }
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(SmallText, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, "SmallText");
            }
            // The URI is analysed like the display texts because it is edited as a template string
            // and may refer to variables.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(URI, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, "URI");
            }
        }

        /// <inheritdoc/>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The hide condition is checked before the link's own texts, so a match there is
            // reported even when a text also matches; the first match wins and the rest are not
            // checked.
            if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out matchingText))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(LargeText, searchTerm, out matchingText))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(SmallText, searchTerm, out matchingText))
                return true;

            if (DesignerWorkflowSearch.TryMatchString(URI, searchTerm, out matchingText))
                return true;

            // The out value is cleared explicitly because the last failed match may have left
            // something in it, and callers should see null whenever false is returned.
            matchingText = null;
            return false;
        }
    }
}
