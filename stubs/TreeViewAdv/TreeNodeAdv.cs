// Stand-in for Aga.Controls.Tree (TreeViewAdv library): the view-side node and the event and
// drawing arguments that the tree view hands to its node controls and handlers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>One row of a <see cref="TreeViewAdv"/>; Tag is the model object it shows.</summary>
    public class TreeNodeAdv
    {
        internal readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        private bool isExpanded;
        private bool isSelected;
        private bool isHidden;

        internal TreeNodeAdv(TreeViewAdv tree, object tag)
        {
            Tree = tree;
            Tag = tag;
            Children = new ReadOnlyCollection<TreeNodeAdv>(children);
        }

        public TreeViewAdv Tree { get; }
        public object Tag { get; }
        public TreeNodeAdv Parent { get; internal set; }
        public ReadOnlyCollection<TreeNodeAdv> Children { get; }
        public bool IsLeaf { get; internal set; }
        internal bool IsExpandedOnce { get; set; }
        public bool CanExpand => !IsLeaf;
        public int Index => Parent?.children.IndexOf(this) ?? -1;
        public int Level => Parent == null ? 0 : Parent.Level + 1;

        public TreeNodeAdv NextNode => Parent != null && Index + 1 < Parent.children.Count ? Parent.children[Index + 1] : null;
        public TreeNodeAdv PreviousNode => Parent != null && Index > 0 ? Parent.children[Index - 1] : null;

        public bool IsExpanded
        {
            get => isExpanded;
            set { if (value) Expand(); else Collapse(); }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;
                if (value && Tree.SelectionMode == TreeSelectionMode.Single) Tree.ClearSelectionInternal();
                isSelected = value;
                Tree.OnNodeSelectionChanged(this, value);
            }
        }

        internal void SetSelectedQuiet(bool value) => isSelected = value;

        /// <summary>Hidden nodes keep their place in the tree but take no row.</summary>
        public bool IsHidden
        {
            get => isHidden;
            set { if (isHidden != value) { isHidden = value; Tree.Changed(); } }
        }

        public void Expand()
        {
            // Expanding here raises no event, while the library's TreeViewAdv raises Expanding
            // before and Expanded after a node opens; handlers of those events never run against
            // this stub, whether the node is opened by this method, by IsExpanded, by ExpandAll or
            // by a click.
            if (isExpanded || IsLeaf) return;
            Tree.LoadChildren(this);
            isExpanded = true;
            Tree.Changed();
        }

        public void Collapse()
        {
            // Collapsing likewise raises neither Collapsing nor Collapsed, both of which the
            // library's tree view raises around a node closing.
            if (!isExpanded) return;
            isExpanded = false;
            Tree.Changed();
        }

        public void ExpandAll()
        {
            Tree.BeginUpdate();
            try
            {
                Expand();
                foreach (var child in children.ToList()) child.ExpandAll();
            }
            finally
            {
                Tree.EndUpdate();
            }
        }

        internal void ExpandQuiet()
        {
            if (!IsLeaf) { Tree.LoadChildren(this); isExpanded = true; }
        }

        public override string ToString() => Tag?.ToString() ?? string.Empty;
    }

    public enum TreeSelectionMode
    {
        Single,
        Multi,
        MultiSameParent
    }

    public enum NodePosition
    {
        Inside,
        Before,
        After
    }

    /// <summary>Where a dragged item would land: on, before or after a node.</summary>
    public struct DropPosition
    {
        public TreeNodeAdv Node { get; set; }
        public NodePosition Position { get; set; }
    }

    public enum DrawSelectionMode
    {
        None,
        Active,
        Inactive,
        FullRowSelect
    }

    public class DrawContext
    {
        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }
        public Font Font { get; set; }
        public DrawSelectionMode DrawSelection { get; set; }
        public bool DrawFocus { get; set; }
        public bool Enabled { get; set; }
    }

    public class EditorContext
    {
        public TreeNodeAdv CurrentNode { get; set; }
        public Control Editor { get; set; }
        public NodeControl Owner { get; set; }
        public Rectangle Bounds { get; set; }
        public DrawContext DrawContext { get; set; }
    }

    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node) => Node = node;
        public TreeNodeAdv Node { get; }
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args) : base(args.Button, args.Clicks, args.X, args.Y, args.Delta) { }

        public TreeNodeAdv Node { get; internal set; }
        public NodeControl Control { get; internal set; }
        public Point ViewLocation { get; internal set; }
        public Point AbsoluteLocation { get; internal set; }
        public Keys ModifierKeys { get; internal set; }
        public Rectangle ControlBounds { get; internal set; }
        public bool Handled { get; set; }
    }

    public class TreeViewRowDrawEventArgs : PaintEventArgs
    {
        public TreeViewRowDrawEventArgs(Graphics graphics, Rectangle clipRectangle, TreeNodeAdv node, DrawContext context, int row, Rectangle rowRect)
            : base(graphics, clipRectangle)
        {
            Node = node;
            Context = context;
            Row = row;
            RowRect = rowRect;
        }

        public TreeNodeAdv Node { get; }
        public DrawContext Context { get; }
        public int Row { get; }
        public Rectangle RowRect { get; }
    }

    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node, NodeControl nodeControl);
    }

    /// <summary>Column of a tree view; this stand-in draws every node control in one column.</summary>
    public class TreeColumn
    {
    }
}
