using Aga.Controls.Tree;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.ViewModels
{
    public interface IServerObjectViewModelFactory
    {
        // Create tool strip menu items for the right-click menu in the server contents tree in the designer
        List<List<IToolStripMenuItem>> GetToolStripMenuSectionsForNode(List<Node> nodes, TreeNodeAdv selectedNode, IServerContentView serverContentView);

        /// <summary>
        /// Checks if the node is in a locked application package
        /// </summary>
        void CheckNodeInLockedPackage(Node node, out bool isLocked, out bool isChildOfPackage, out bool isParentPackageLocked, bool isPackage);
    }
}
