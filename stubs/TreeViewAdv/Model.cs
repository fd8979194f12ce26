// Stand-in for Aga.Controls.Tree (TreeViewAdv library): the model side - paths, model events,
// the ITreeModel contract and the ready-made Node/TreeModel pair.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>Path from the (invisible) root to a model object; empty means the root.</summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();
        private readonly object[] path;

        public TreePath() => path = new object[0];
        public TreePath(object node) => path = new[] { node };
        public TreePath(object[] path) => this.path = path ?? new object[0];
        public TreePath(TreePath parent, object node) => path = parent.path.Concat(new[] { node }).ToArray();

        public object[] FullPath => path;
        public object FirstNode => path.Length > 0 ? path[0] : null;
        public object LastNode => path.Length > 0 ? path[path.Length - 1] : null;
        public bool IsEmpty() => path.Length == 0;
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs() : this(TreePath.Empty) { }
        public TreePathEventArgs(TreePath path) => Path = path ?? TreePath.Empty;
        public TreePath Path { get; }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children) : this(parent, null, children) { }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children) : base(parent)
        {
            Children = children ?? new object[0];
            Indices = indices ?? new int[0];
        }

        public object[] Children { get; }
        public int[] Indices { get; }
    }

    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>Model object of <see cref="TreeModel"/>: text, check state, children.</summary>
    public class Node
    {
        private Node parent;
        private string text;
        private CheckState checkState;

        public Node() : this(string.Empty) { }

        public Node(string text)
        {
            this.text = text;
            Nodes = new NodeCollection(this);
        }

        public Collection<Node> Nodes { get; }
        public object Tag { get; set; }
        internal TreeModel Model { get; set; }

        public virtual string Text
        {
            get => text;
            set { if (text != value) { text = value; NotifyModel(); } }
        }

        public virtual CheckState CheckState
        {
            get => checkState;
            set { if (checkState != value) { checkState = value; NotifyModel(); } }
        }

        public virtual bool IsLeaf => false;

        public int Index => parent?.Nodes.IndexOf(this) ?? -1;

        /// <summary>Setting the parent moves the node into the new parent's Nodes.</summary>
        public Node Parent
        {
            get => parent;
            set
            {
                if (value == parent) return;
                parent?.Nodes.Remove(this);
                value?.Nodes.Add(this);
            }
        }

        internal TreeModel FindModel()
        {
            var node = this;
            while (node.parent != null) node = node.parent;
            return node.Model;
        }

        protected void NotifyModel()
        {
            var model = FindModel();
            if (model != null && parent != null) model.OnNodesChanged(parent, Index, this);
        }

        private class NodeCollection : Collection<Node>
        {
            private readonly Node owner;

            public NodeCollection(Node owner) => this.owner = owner;

            protected override void InsertItem(int index, Node item)
            {
                if (item == null) throw new ArgumentNullException(nameof(item));
                if (item.parent != owner)
                {
                    item.parent?.Nodes.Remove(item);
                    item.parent = owner;
                    base.InsertItem(index, item);
                    owner.FindModel()?.OnNodeInserted(owner, index, item);
                }
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                item.parent = null;
                base.RemoveItem(index);
                owner.FindModel()?.OnNodeRemoved(owner, index, item);
            }

            protected override void SetItem(int index, Node item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                while (Count > 0) RemoveItem(Count - 1);
            }
        }
    }

    /// <summary>A model over <see cref="Node"/> objects; changes to the nodes raise the model events.</summary>
    public class TreeModel : ITreeModel
    {
        public TreeModel()
        {
            Root = new Node { Model = this };
        }

        public Node Root { get; }
        public Collection<Node> Nodes => Root.Nodes;

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        public TreePath GetPath(Node node)
        {
            if (node == Root || node == null) return TreePath.Empty;
            var stack = new Stack<object>();
            for (var n = node; n != Root && n != null; n = n.Parent) stack.Push(n);
            return new TreePath(stack.ToArray());
        }

        public Node FindNode(TreePath path)
        {
            // The path's last object is returned as it is, without walking the path down from Root
            // as the library's TreeModel does, so a node that belongs to another model or has left
            // the tree is still returned.
            return path.IsEmpty() ? Root : path.LastNode as Node;
        }

        public IEnumerable GetChildren(TreePath treePath) => FindNode(treePath)?.Nodes ?? (IEnumerable)Enumerable.Empty<Node>();

        public bool IsLeaf(TreePath treePath) => FindNode(treePath)?.IsLeaf ?? true;

        public void OnStructureChanged() => StructureChanged?.Invoke(this, new TreePathEventArgs());

        internal void OnNodesChanged(Node parent, int index, Node node) =>
            NodesChanged?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));

        internal void OnNodeInserted(Node parent, int index, Node node) =>
            NodesInserted?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));

        internal void OnNodeRemoved(Node parent, int index, Node node) =>
            NodesRemoved?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));
    }
}
