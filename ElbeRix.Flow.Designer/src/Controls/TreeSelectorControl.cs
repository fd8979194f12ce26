using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using TreeNode = ElbeRix.Flow.Designer.Model.TreeNode;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// A tree of <see cref="TreeNode"/>s with a check box per node, for choosing several entries
    /// (e.g. roles). A node whose parent is checked and inherits to its children shows as checked
    /// and cannot be changed on its own.
    /// </summary>
    public class TreeSelectorControl : TreeViewAdv
    {
        private readonly NodeCheckBox checkBox = new NodeCheckBox("CheckState") { EditEnabled = true };
        private readonly NodeTextBox textBox = new NodeTextBox { DataPropertyName = "Text" };
        private Func<TreeNode, bool> inheritsToChildren = n => false;
        private Func<TreeNode, bool> isLocked = n => false;

        public TreeSelectorControl()
        {
            checkBox.IsVisibleValueNeeded += (s, e) =>
            {
                if (IsCheckBoxVisibleValueNeeded == null)
                {
                    e.Value = true;
                    return;
                }
                IsCheckBoxVisibleValueNeeded(this, e);
            };
            checkBox.CheckStateChanged += (s, e) =>
            {
                Invalidate();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            NodeControls.Add(checkBox);
            NodeControls.Add(textBox);
        }

        /// <summary>Asked per node whether it shows a check box; without a handler every node has one.</summary>
        public event EventHandler<NodeControlValueEventArgs> IsCheckBoxVisibleValueNeeded;

        /// <summary>Raised when a check box changes.</summary>
        public new event EventHandler SelectionChanged;

        /// <summary>The top-level nodes.</summary>
        public IEnumerable<TreeNodeAdv> Nodes => Root.Children;

        /// <summary>
        /// Shows the model. <paramref name="checkState"/> gives each node's initial state,
        /// <paramref name="inheritsToChildren"/> tells whether a checked node checks its children,
        /// <paramref name="isLocked"/> which nodes cannot be changed; <paramref name="editable"/>
        /// turns the check boxes on or off as a whole.
        /// </summary>
        public void Init(ITreeModel model, Func<TreeNode, CheckState> checkState, Func<TreeNode, bool> inheritsToChildren, Func<TreeNode, bool> isLocked, bool editable)
        {
            this.inheritsToChildren = inheritsToChildren ?? (n => false);
            this.isLocked = isLocked ?? (n => false);
            checkBox.EditEnabled = editable;
            Model = model;
            foreach (var node in AllNodes.Select(n => n.Tag).OfType<TreeNode>())
                node.CheckState = checkState?.Invoke(node) ?? CheckState.Unchecked;
            Invalidate();
        }

        /// <summary>The checked nodes, including those checked through a parent that inherits to its children.</summary>
        public IEnumerable<TreeNode> GetChecked() =>
            AllNodes.Select(n => n.Tag).OfType<TreeNode>().Where(IsChecked).ToList();

        private bool IsChecked(TreeNode node)
        {
            if (node.CheckState == CheckState.Checked)
                return true;
            for (var parent = node.Parent as TreeNode; parent != null; parent = parent.Parent as TreeNode)
            {
                if (parent.CheckState == CheckState.Checked && inheritsToChildren(parent))
                    return true;
            }
            return false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A locked node, or one checked through its parent, keeps its state.
            var node = GetNodeAt(e.Location)?.Tag as TreeNode;
            if (node != null && (isLocked(node) || node.CheckState != CheckState.Checked && IsChecked(node)))
                return;
            base.OnMouseDown(e);
        }
    }
}
