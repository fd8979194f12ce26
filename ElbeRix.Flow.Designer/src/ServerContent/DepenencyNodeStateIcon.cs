/*
 * Picks a workflow-type icon for dependency tree rows. Nodes whose model is a DependencyTree get
 * one of three 24-pixel images chosen by their server object type. All other nodes fall back to
 * the base state icon.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using System.Drawing;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Draws the type of the workflow the node represents.
    /// </summary>
    public class DepenencyNodeStateIcon : NodeStateIcon
    {
        private readonly Image workflowFragment;
        private readonly Image workflowMachine;
        private readonly Image workflowUser;

        public DepenencyNodeStateIcon()
        {
            // The three images are fetched once when the control is built and are reused for every
            // row drawn.
            workflowFragment = ImageManager.GetImageBySize("workflow-fragment", 24);
            workflowMachine = ImageManager.GetImageBySize("workflow-machine", 24);
            workflowUser = ImageManager.GetImageBySize("workflow-user", 24);
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            var menuNode = node.Tag as Model.TreeNode;
            if (menuNode?.Model is DependencyTree)
            {
                switch ((menuNode.Model as DependencyTree).Type)
                {
                    case Flow.Communication.DC.WorkflowAdministration.ServerObjectType.Flow:
                        return workflowUser;
                    case Flow.Communication.DC.WorkflowAdministration.ServerObjectType.FlowFragment:
                        return workflowFragment;
                    case Flow.Communication.DC.WorkflowAdministration.ServerObjectType.MachineFlow:
                        return workflowMachine;
                }
                // A DependencyTree whose Type matches none of the three cases draws no icon, and
                // it does not fall back to the base icon either.
                return null;
            }
            return base.GetIcon(node);
        }
    }
}
