/*
 * A workflow item node under a menu category, identified by the item's ItemIdentifier rather than
 * by any other Guid. A null image string becomes empty. The warning text becomes the tooltip, and
 * SoftWarning records the flag passed with it. The tooltip and the flag can be set later, so a
 * warning can change after construction.
 */
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class MenuWorkflowItemNode : CategorizedIdentifiableTreeNode, IToolTipNode, IImageStringNode
    {


        public MenuWorkflowItemNode(SharedFlowMenuWorkflowItem workflowItem, Guid categoryIdentifier, String name, String imageString, String warningText, Boolean softWarning) : base(categoryIdentifier, workflowItem.ItemIdentifier, name)
        {
            ImageString = imageString ?? String.Empty;
            ToolTip = warningText;
            SoftWarning = softWarning;
        }
        public String ImageString { get; }
        public String? ToolTip { get; set; }
        public Boolean SoftWarning { get; set; }
    }
}
