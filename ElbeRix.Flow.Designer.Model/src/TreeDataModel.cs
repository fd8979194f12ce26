/*
 * A lazy tree model for an Aga tree view. For an empty path TreeModel returns the root TreeNodes;
 * otherwise it asks the last node in the path for its children. Each TreeNode wraps any model
 * object and three delegates that give its text, its child model objects and its check state.
 * Child nodes are created on first expansion, reuse the same delegates and get this node as their
 * Parent.
 */
using Aga.Controls.Tree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Model
{
    public class TreeModel : ITreeModel
    {
        protected List<TreeNode> roots;

        public event EventHandler<TreeModelEventArgs>? NodesChanged;
        public event EventHandler<TreeModelEventArgs>? NodesInserted;
        public event EventHandler<TreeModelEventArgs>? NodesRemoved;
        public event EventHandler<TreePathEventArgs>? StructureChanged;

        public TreeModel(IEnumerable<TreeNode> roots)
        {
            this.roots = roots.ToList();
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            // Every node in a path is assumed to be a TreeNode. Any other node type makes the
            // as-cast null, and the call then throws.
            return treePath.IsEmpty() == false
                ? (treePath.LastNode as TreeNode).GetChildren()
                : roots;
        }

        public Boolean IsLeaf(TreePath treePath)
        {
            // Every path reports non-leaf, so the view treats every node as expandable. An
            // expansion with nothing to show simply yields no children.
            return false;
        }

        public void OnStructureChanged()
        {
            // The event args are built without a path, which refers to the whole tree.
            StructureChanged?.Invoke(this, new TreePathEventArgs());
        }
    }

    public class TreeNode : Aga.Controls.Tree.Node
    {
        protected Func<TreeNode, String> textFunc;
        protected Func<TreeNode, IEnumerable> expandFunc;
        protected Func<TreeNode, CheckState>? checkFunc;
        /// <summary>
        /// This is set on the first enumeration of GetChildren, so expandFunc runs at most once per
        /// node.
        /// </summary>
        protected Boolean fetched;
        public Object Model { get; set; }
        public Boolean IsMember { get; set; }


        public TreeNode(Object model, Func<TreeNode,String> textFunc, Func<TreeNode, IEnumerable> expandFunc) : this(model, textFunc, expandFunc, null)
        {
        }

        public TreeNode(Object model, Func<TreeNode, String> textFunc, Func<TreeNode, IEnumerable> expandFunc, Func<TreeNode, CheckState>? checkFunc) : base("")
        {
            Model = model;
            this.textFunc = textFunc;
            this.expandFunc = expandFunc;
            this.checkFunc = checkFunc;
            // Text and CheckState are computed once here. A later change to Model is not reflected
            // unless the caller sets them again. A null checkFunc gives Unchecked.
            Text = textFunc.Invoke(this);
            CheckState = checkFunc != null ? checkFunc.Invoke(this) : CheckState.Unchecked;
        }

        /// <summary>
        /// This node is excluded by reference, and a root without a Parent gets an empty result.
        /// The Cast throws if a sibling is not a TreeNode.
        /// </summary>
        public IEnumerable<TreeNode> Siblings => Parent?.Nodes.Where(n => n != this).Cast<TreeNode>() ?? Enumerable.Empty<TreeNode>();

        public IEnumerable GetChildren()
        {
            // GetChildren is an iterator, so nothing runs until a caller enumerates it. Later
            // calls enumerate the base Nodes collection instead of calling expandFunc again.
            if (fetched)
            {
                foreach (Aga.Controls.Tree.Node node in Nodes)
                {
                    yield return node;
                }
            }
            else
            {
                // fetched is set before expandFunc runs. An enumeration abandoned partway
                // therefore creates only the children yielded so far, and it is not retried.
                fetched = true;
                IEnumerable? subNodes = expandFunc.Invoke(this);
                // A null result means no children, and fetched stays true, so expandFunc is not
                // asked again.
                if (subNodes == null)
                {
                    yield break;
                }

                foreach (Object subNode in subNodes)
                {
                    yield return new TreeNode(subNode, textFunc, expandFunc, checkFunc) { Parent = this };
                }
            }
        }
    }
}
