using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.GridControls.TreeGridControl
{
    /// <summary>
    /// A DataGridView whose rows form a tree: each TreeGridNode row has child nodes that are shown
    /// below it while it is expanded. The TreeGridColumn draws the indentation and the +/- glyph.
    /// </summary>
    public class TreeGridView : DataGridView
    {
        public TreeGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToOrderColumns = false;
            Nodes = new TreeGridNodeCollection(this, null);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeGridNodeCollection Nodes { get; }

        public ImageList ImageList { get; set; }

        public event EventHandler<ExpandingEventArgs> NodeExpanding;

        public event EventHandler<ExpandedEventArgs> NodeExpanded;

        public event EventHandler<CollapsingEventArgs> NodeCollapsing;

        public event EventHandler<CollapsedEventArgs> NodeCollapsed;

        internal bool OnExpanding(TreeGridNode node)
        {
            var e = new ExpandingEventArgs(node);
            NodeExpanding?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void OnExpanded(TreeGridNode node) => NodeExpanded?.Invoke(this, new ExpandedEventArgs(node));

        internal bool OnCollapsing(TreeGridNode node)
        {
            var e = new CollapsingEventArgs(node);
            NodeCollapsing?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void OnCollapsed(TreeGridNode node) => NodeCollapsed?.Invoke(this, new CollapsedEventArgs(node));

        /// <summary>Shows the node's row (and its expanded descendants) at the right place.</summary>
        internal void ShowNode(TreeGridNode node)
        {
            if (node.Index >= 0)
            {
                return;
            }
            var before = node.Parent == null ? null : node.Parent;
            var siblings = node.Parent?.Nodes ?? Nodes;
            var position = siblings.IndexOf(node);
            // The row goes after the last visible row of the previous sibling's subtree, or right
            // after the parent.
            TreeGridNode anchor = position > 0 ? LastVisible(siblings[position - 1]) : before;
            var index = anchor == null ? 0 : anchor.Index + 1;
            if (node.Cells.Count == 0)
            {
                node.CreateCells(this);
            }
            Rows.Insert(index, node);
            if (node.IsExpanded)
            {
                foreach (var child in node.Nodes)
                {
                    ShowNode(child);
                }
            }
        }

        internal void HideNode(TreeGridNode node)
        {
            foreach (var child in node.Nodes)
            {
                HideNode(child);
            }
            if (node.Index >= 0 && node.DataGridView == this)
            {
                if (CurrentRow == node)
                {
                    CurrentCell = null;
                }
                Rows.Remove(node);
            }
        }

        private static TreeGridNode LastVisible(TreeGridNode node)
        {
            if (node.IsExpanded && node.Nodes.Count > 0)
            {
                return LastVisible(node.Nodes[node.Nodes.Count - 1]);
            }
            return node;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (CurrentRow is TreeGridNode node && !IsCurrentCellInEditMode)
            {
                if (e.KeyCode == Keys.Right && !node.IsExpanded && node.Nodes.Count > 0)
                {
                    node.Expand();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Left && node.IsExpanded)
                {
                    node.Collapse();
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>The child nodes of a node (or the root nodes of a grid).</summary>
    public class TreeGridNodeCollection : IList<TreeGridNode>, ICollection<TreeGridNode>
    {
        private readonly List<TreeGridNode> list = new List<TreeGridNode>();
        private readonly TreeGridView grid;
        private readonly TreeGridNode owner;

        internal TreeGridNodeCollection(TreeGridView grid, TreeGridNode owner)
        {
            this.grid = grid;
            this.owner = owner;
        }

        private TreeGridView Grid => grid ?? owner?.Grid;

        public int Count => list.Count;

        public bool IsReadOnly => false;

        public TreeGridNode this[int index]
        {
            get { return list[index]; }
            set { RemoveAt(index); Insert(index, value); }
        }

        public TreeGridNode Add(string text)
        {
            var node = new TreeGridNode();
            Add(node);
            node.Cells[0].Value = text;
            return node;
        }

        public void Add(TreeGridNode item) => Insert(list.Count, item);

        public void Insert(int index, TreeGridNode item)
        {
            item.Parent = owner;
            item.OwnerGrid = Grid;
            list.Insert(index, item);
            // Cells exist as soon as the node belongs to a grid, shown or not.
            if (item.Cells.Count == 0 && Grid != null)
            {
                item.CreateCells(Grid);
            }
            if (Grid != null && (owner == null || (owner.IsExpanded && owner.Index >= 0)))
            {
                Grid.ShowNode(item);
            }
            owner?.InvalidateOwnRow();
        }

        public bool Remove(TreeGridNode item)
        {
            if (!list.Remove(item))
            {
                return false;
            }
            Grid?.HideNode(item);
            item.Parent = null;
            owner?.InvalidateOwnRow();
            return true;
        }

        public void RemoveAt(int index) => Remove(list[index]);

        public void Clear()
        {
            foreach (var node in list.ToList())
            {
                Remove(node);
            }
        }

        public bool Contains(TreeGridNode item) => list.Contains(item);

        public int IndexOf(TreeGridNode item) => list.IndexOf(item);

        public void CopyTo(TreeGridNode[] array, int arrayIndex) => list.CopyTo(array, arrayIndex);

        public IEnumerator<TreeGridNode> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>A row of a TreeGridView that can hold child rows.</summary>
    public class TreeGridNode : DataGridViewRow
    {
        private TreeGridView ownerGrid;

        public TreeGridNode()
        {
            Nodes = new TreeGridNodeCollection(null, this);
        }

        public TreeGridNodeCollection Nodes { get; }

        public TreeGridNode Parent { get; internal set; }

        public bool IsExpanded { get; private set; }

        public Image Image { get; set; }

        public int ImageIndex { get; set; } = -1;

        /// <summary>Depth of the node: 1 for root nodes.</summary>
        public int Level => Parent == null ? 1 : Parent.Level + 1;

        public TreeGridView Grid => DataGridView as TreeGridView ?? ownerGrid ?? Parent?.Grid;

        internal TreeGridView OwnerGrid
        {
            set
            {
                ownerGrid = value;
                foreach (var child in Nodes)
                {
                    child.OwnerGrid = value;
                    if (child.Cells.Count == 0 && value != null)
                    {
                        child.CreateCells(value);
                    }
                }
            }
        }

        public bool Expand()
        {
            var grid = Grid;
            if (IsExpanded || grid == null || !grid.OnExpanding(this))
            {
                return false;
            }
            IsExpanded = true;
            if (Index >= 0)
            {
                foreach (var child in Nodes)
                {
                    grid.ShowNode(child);
                }
            }
            InvalidateOwnRow();
            grid.OnExpanded(this);
            return true;
        }

        public bool Collapse()
        {
            var grid = Grid;
            if (!IsExpanded || grid == null || !grid.OnCollapsing(this))
            {
                return false;
            }
            foreach (var child in Nodes)
            {
                grid.HideNode(child);
            }
            IsExpanded = false;
            InvalidateOwnRow();
            grid.OnCollapsed(this);
            return true;
        }

        internal void InvalidateOwnRow()
        {
            if (Index >= 0)
            {
                DataGridView?.InvalidateRow(Index);
            }
        }

        public override object Clone()
        {
            var clone = (TreeGridNode)base.Clone();
            clone.Image = Image;
            clone.ImageIndex = ImageIndex;
            return clone;
        }
    }

    /// <summary>The tree column: text cells drawn indented by level, with a +/- glyph for nodes with children.</summary>
    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public TreeGridColumn()
        {
            CellTemplate = new TreeGridCell();
        }

        public Image DefaultNodeImage { get; set; }

        public override object Clone()
        {
            var clone = (TreeGridColumn)base.Clone();
            clone.DefaultNodeImage = DefaultNodeImage;
            return clone;
        }
    }

    public class TreeGridCell : DataGridViewTextBoxCell
    {
        private const int IndentWidth = 16;
        private const int GlyphSize = 9;

        private TreeGridNode Node => OwningRow as TreeGridNode;

        private Image NodeImage
        {
            get
            {
                var node = Node;
                if (node == null)
                {
                    return null;
                }
                if (node.Image != null)
                {
                    return node.Image;
                }
                var list = node.Grid?.ImageList;
                if (list != null && node.ImageIndex >= 0 && node.ImageIndex < list.Images.Count)
                {
                    return list.Images[node.ImageIndex];
                }
                return (OwningColumn as TreeGridColumn)?.DefaultNodeImage;
            }
        }

        private int TextOffset => Node == null ? 0 : Node.Level * IndentWidth + (NodeImage != null ? NodeImage.Width + 2 : 0);

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            var node = Node;
            if (node == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            var offset = TextOffset;
            var padding = cellStyle.Padding;
            cellStyle.Padding = new Padding(offset + padding.Left, padding.Top, padding.Right, padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            cellStyle.Padding = padding;

            var glyphLeft = cellBounds.Left + (node.Level - 1) * IndentWidth + (IndentWidth - GlyphSize) / 2;
            var glyphTop = cellBounds.Top + (cellBounds.Height - GlyphSize) / 2;
            if (node.Nodes.Count > 0)
            {
                graphics.FillRectangle(Brushes.White, glyphLeft, glyphTop, GlyphSize - 1, GlyphSize - 1);
                graphics.DrawRectangle(Pens.Gray, glyphLeft, glyphTop, GlyphSize - 1, GlyphSize - 1);
                graphics.DrawLine(Pens.Black, glyphLeft + 2, glyphTop + GlyphSize / 2, glyphLeft + GlyphSize - 3, glyphTop + GlyphSize / 2);
                if (!node.IsExpanded)
                {
                    graphics.DrawLine(Pens.Black, glyphLeft + GlyphSize / 2, glyphTop + 2, glyphLeft + GlyphSize / 2, glyphTop + GlyphSize - 3);
                }
            }
            var image = NodeImage;
            if (image != null)
            {
                graphics.DrawImage(image, cellBounds.Left + node.Level * IndentWidth, cellBounds.Top + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            var node = Node;
            if (node != null && node.Nodes.Count > 0)
            {
                var glyphStart = (node.Level - 1) * IndentWidth;
                if (e.X >= glyphStart && e.X < glyphStart + IndentWidth)
                {
                    if (node.IsExpanded)
                    {
                        node.Collapse();
                    }
                    else
                    {
                        node.Expand();
                    }
                    return;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnDoubleClick(DataGridViewCellEventArgs e)
        {
            var node = Node;
            if (node != null && node.Nodes.Count > 0)
            {
                if (node.IsExpanded)
                {
                    node.Collapse();
                }
                else
                {
                    node.Expand();
                }
            }
            base.OnDoubleClick(e);
        }
    }

    public class ExpandingEventArgs : CancelEventArgs
    {
        public ExpandingEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; }
    }

    public class ExpandedEventArgs : EventArgs
    {
        public ExpandedEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; }
    }

    public class CollapsingEventArgs : CancelEventArgs
    {
        public CollapsingEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; }
    }

    public class CollapsedEventArgs : EventArgs
    {
        public CollapsedEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; }
    }
}
