/*
 * Shows a DependencyTree as a fully expanded tree view. FillTreeView wraps the root in a TreeNode
 * whose text and children come from delegates that read the DependencyTree model. A null tree
 * leaves the view as it was.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.ServerContent;
using TreeNode = ElbeRix.Flow.Designer.Model.TreeNode;

using TreeModel = ElbeRix.Flow.Designer.Model.TreeModel;
namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>The dependency overview: the object and, below it, the objects that use it.</summary>
    public class DependencyGraphForm : Form
    {
        private readonly TreeViewAdv treeView = new TreeViewAdv { Dock = DockStyle.Fill, RowHeight = 26 };

        public DependencyGraphForm()
        {
            Text = "Dependency overview";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 420);
            treeView.NodeControls.Add(new DepenencyNodeStateIcon());
            treeView.NodeControls.Add(new NodeTextBox { DataPropertyName = "Text" });
            Controls.Add(treeView);
        }

        public void FillTreeView(DependencyTree tree)
        {
            if (tree == null)
                return;
            treeView.Model = new TreeModel(new[] { CreateNode(tree) });
            treeView.ExpandAll();
        }

        /// <summary>
        /// Recursion: each child DependencyTree goes through CreateNode again, so the whole tree is
        /// built from the single root.
        /// </summary>
        private static TreeNode CreateNode(DependencyTree tree) =>
            new TreeNode(tree, n => ((DependencyTree)n.Model).Name, n => ((DependencyTree)n.Model).Children.Select(CreateNode).ToList());
    }
}
