// Stand-in for Aga.Controls.Tree.TreeViewAdv: an owner-drawn tree view over an ITreeModel whose
// rows are drawn by a list of node controls (icons, text, check boxes), built on plain WinForms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public class TreeViewAdv : Control
    {
        private const int PlusMinusWidth = 16;
        private readonly VScrollBar vScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private readonly HScrollBar hScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
        private readonly ToolTip toolTip = new ToolTip();
        private readonly List<TreeNodeAdv> selection = new List<TreeNodeAdv>();
        private List<TreeNodeAdv> rows;
        private ITreeModel model;
        private int updateCount;
        private bool selectionChanged;
        private int rowHeight = 16;
        private int contentWidth;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;
        private TreeNodeAdv mouseDownNode;
        private Point mouseDownPoint;
        private bool wasSelectedOnDown;
        private string currentToolTip;
        private TreeNodeAdv currentNode;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            Root = new TreeNodeAdv(this, null);
            Root.ExpandQuiet();
            NodeControls = new NodeControlsCollection(this);
            SelectedNodes = new ReadOnlyCollection<TreeNodeAdv>(selection);
            vScroll.ValueChanged += (s, e) => Invalidate();
            hScroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(vScroll);
            Controls.Add(hScroll);
        }

        public event EventHandler SelectionChanged;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;
        public event ItemDragEventHandler ItemDrag;
        public event EventHandler<TreeViewRowDrawEventArgs> RowDraw;

        [Browsable(false)] public TreeNodeAdv Root { get; }
        public Collection<NodeControl> NodeControls { get; }
        [Browsable(false)] public ReadOnlyCollection<TreeNodeAdv> SelectedNodes { get; }
        public TreeSelectionMode SelectionMode { get; set; }
        public bool ShowLines { get; set; } = true;
        public bool ShowPlusMinus { get; set; } = true;
        public bool ShowNodeToolTips { get; set; }
        public bool FullRowSelect { get; set; }
        public Color FullRowSelectActiveColor { get; set; } = SystemColors.Highlight;
        public Color FullRowSelectInactiveColor { get; set; }
        public Color LineColor { get; set; } = SystemColors.ControlDark;
        public Color DragDropMarkColor { get; set; } = Color.Black;
        public float DragDropMarkWidth { get; set; } = 3f;
        /// <summary>
        /// No header row is ever painted here, even when this is above zero; rows simply start this
        /// many pixels down. The library draws column headers in that band when columns are in use.
        /// </summary>
        public int ColumnHeaderHeight { get; set; }
        public int Indent { get; set; } = 19;
        public IToolTipProvider DefaultToolTipProvider { get; set; }
        /// <summary>Model objects for which this returns false take no row.</summary>
        public Func<object, bool> NodeFilter { get; set; }
        [Browsable(false)] public DropPosition DropPosition { get; private set; }
        [Browsable(false)] public int HorizontalScrollPosition => hScroll.Visible ? hScroll.Value : 0;

        /// <summary>Index of the row shown at the top.</summary>
        internal int FirstVisibleRow
        {
            get => vScroll.Value;
            set => vScroll.Value = Math.Max(0, Math.Min(value, MaxFirstRow));
        }

        public int RowHeight
        {
            get => rowHeight;
            set { rowHeight = Math.Max(1, value); Changed(); }
        }

        public BorderStyle BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; Invalidate(); }
        }

        public ITreeModel Model
        {
            get => model;
            set
            {
                if (model == value) return;
                if (model != null)
                {
                    model.NodesChanged -= ModelNodesChanged;
                    model.NodesInserted -= ModelNodesInserted;
                    model.NodesRemoved -= ModelNodesRemoved;
                    model.StructureChanged -= ModelStructureChanged;
                }
                model = value;
                if (model != null)
                {
                    model.NodesChanged += ModelNodesChanged;
                    model.NodesInserted += ModelNodesInserted;
                    model.NodesRemoved += ModelNodesRemoved;
                    model.StructureChanged += ModelStructureChanged;
                }
                FullUpdate();
            }
        }

        [Browsable(false)]
        public TreeNodeAdv SelectedNode
        {
            get => selection.Count > 0 ? selection[0] : null;
            set
            {
                BeginUpdate();
                try
                {
                    ClearSelectionInternal();
                    if (value != null)
                    {
                        value.IsSelected = true;
                        CurrentNode = value;
                        EnsureVisible(value);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>The node that has the keyboard focus.</summary>
        [Browsable(false)]
        public TreeNodeAdv CurrentNode
        {
            get => currentNode;
            private set { currentNode = value; Invalidate(); }
        }

        /// <summary>Every loaded node, depth first.</summary>
        [Browsable(false)]
        public IEnumerable<TreeNodeAdv> AllNodes => Descendants(Root);

        private static IEnumerable<TreeNodeAdv> Descendants(TreeNodeAdv node)
        {
            foreach (var child in node.children.ToList())
            {
                yield return child;
                foreach (var d in Descendants(child)) yield return d;
            }
        }

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                Changed();
                RaiseSelectionChanged();
            }
        }

        public void ExpandAll() => Root.ExpandAll();

        public void FullUpdate()
        {
            ClearSelectionInternal();
            Root.children.Clear();
            Root.IsExpandedOnce = false;
            Root.ExpandQuiet();
            currentNode = null;
            Changed();
        }

        public TreePath GetPath(TreeNodeAdv node)
        {
            var stack = new Stack<object>();
            for (var n = node; n != null && n != Root; n = n.Parent) stack.Push(n.Tag);
            return new TreePath(stack.ToArray());
        }

        public TreeNodeAdv FindNode(TreePath path) => FindNode(path, false);

        /// <summary>Walks the path from the root; with readChildren, unloaded levels are read on the way.</summary>
        public TreeNodeAdv FindNode(TreePath path, bool readChildren)
        {
            var node = Root;
            foreach (var tag in path.FullPath)
            {
                if (readChildren) LoadChildren(node);
                node = node.children.FirstOrDefault(c => Equals(c.Tag, tag));
                if (node == null) return null;
            }
            return node;
        }

        /// <summary>Expands the ancestors of the node and scrolls it into view.</summary>
        public void EnsureVisible(TreeNodeAdv node)
        {
            if (node == null) return;
            for (var p = node.Parent; p != null && p != Root; p = p.Parent) p.ExpandQuiet();
            Changed();
            var row = RowOf(node);
            if (row < 0) return;
            if (row < vScroll.Value) ScrollTo(node);
            else if (row >= vScroll.Value + VisibleRowCount) vScroll.Value = Math.Min(MaxFirstRow, row - VisibleRowCount + 1);
        }

        public void ScrollTo(TreeNodeAdv node)
        {
            var row = RowOf(node);
            if (row >= 0) vScroll.Value = Math.Max(0, Math.Min(row, MaxFirstRow));
        }

        public TreeNodeAdv GetNodeAt(Point point)
        {
            if (point.Y < ColumnHeaderHeight) return null;
            var row = vScroll.Value + (point.Y - ColumnHeaderHeight) / rowHeight;
            var list = Rows;
            return row >= 0 && row < list.Count ? list[row] : null;
        }

        public Rectangle GetNodeBounds(TreeNodeAdv node)
        {
            var row = RowOf(node);
            return row < 0 ? Rectangle.Empty : new Rectangle(0, ColumnHeaderHeight + (row - vScroll.Value) * rowHeight, ContentRight, rowHeight);
        }

        #region Model and rows

        internal void LoadChildren(TreeNodeAdv node)
        {
            if (node.IsExpandedOnce) return;
            node.IsExpandedOnce = true;
            node.children.Clear();
            if (model == null) return;
            var path = GetPath(node);
            foreach (var tag in model.GetChildren(path) ?? new object[0])
            {
                node.children.Add(CreateNode(node, path, tag));
            }
        }

        private TreeNodeAdv CreateNode(TreeNodeAdv parent, TreePath parentPath, object tag)
        {
            return new TreeNodeAdv(this, tag) { Parent = parent, IsLeaf = model.IsLeaf(new TreePath(parentPath, tag)) };
        }

        private void ReloadChildren(TreeNodeAdv node)
        {
            if (model == null || !node.IsExpandedOnce) return;
            var old = node.children.ToList();
            node.children.Clear();
            var path = GetPath(node);
            foreach (var tag in model.GetChildren(path) ?? new object[0])
            {
                var kept = old.FirstOrDefault(o => Equals(o.Tag, tag));
                if (kept != null)
                {
                    old.Remove(kept);
                    kept.IsLeaf = model.IsLeaf(new TreePath(path, tag));
                    node.children.Add(kept);
                    ReloadChildren(kept);
                }
                else
                {
                    node.children.Add(CreateNode(node, path, tag));
                }
            }
            foreach (var gone in old) Unselect(gone);
        }

        private void Unselect(TreeNodeAdv node)
        {
            if (selection.Remove(node)) { node.SetSelectedQuiet(false); selectionChanged = true; }
            if (currentNode == node) currentNode = null;
            foreach (var child in node.children) Unselect(child);
        }

        private void ModelStructureChanged(object sender, TreePathEventArgs e)
        {
            var node = FindNode(e.Path);
            if (node == null) return;
            ReloadChildren(node);
            Changed();
            RaiseSelectionChanged();
        }

        private void ModelNodesInserted(object sender, TreeModelEventArgs e)
        {
            var parent = FindNode(e.Path);
            if (parent == null) return;
            if (!parent.IsExpandedOnce) { LoadChildren(parent); parent.IsLeaf = false; Changed(); return; }
            if (e.Indices.Length != e.Children.Length) { ReloadChildren(parent); Changed(); return; }
            for (var i = 0; i < e.Children.Length; i++)
            {
                var index = Math.Min(e.Indices[i], parent.children.Count);
                parent.children.Insert(index, CreateNode(parent, e.Path, e.Children[i]));
            }
            parent.IsLeaf = false;
            Changed();
        }

        private void ModelNodesRemoved(object sender, TreeModelEventArgs e)
        {
            var parent = FindNode(e.Path);
            if (parent == null) return;
            foreach (var child in parent.children.Where(c => e.Children.Contains(c.Tag)).ToList())
            {
                parent.children.Remove(child);
                Unselect(child);
            }
            Changed();
            RaiseSelectionChanged();
        }

        private void ModelNodesChanged(object sender, TreeModelEventArgs e) => Invalidate();

        private List<TreeNodeAdv> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new List<TreeNodeAdv>();
                    AddRows(Root);
                }
                return rows;
            }
        }

        private void AddRows(TreeNodeAdv node)
        {
            foreach (var child in node.children)
            {
                if (child.IsHidden || (NodeFilter != null && !NodeFilter(child.Tag))) continue;
                rows.Add(child);
                if (child.IsExpanded) AddRows(child);
            }
        }

        internal int RowOf(TreeNodeAdv node) => Rows.IndexOf(node);

        internal void Changed()
        {
            rows = null;
            if (updateCount > 0) return;
            UpdateScrollBars();
            Invalidate();
        }

        private int VisibleRowCount => Math.Max(1, (ClientSize.Height - ColumnHeaderHeight - (hScroll.Visible ? hScroll.Height : 0)) / rowHeight);
        private int MaxFirstRow => Math.Max(0, Rows.Count - VisibleRowCount);
        private int ContentRight => ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);

        private void UpdateScrollBars()
        {
            var count = Rows.Count;
            vScroll.Visible = count > (ClientSize.Height - ColumnHeaderHeight) / rowHeight;
            vScroll.Maximum = Math.Max(0, count - 1);
            vScroll.LargeChange = VisibleRowCount;
            if (vScroll.Value > MaxFirstRow) vScroll.Value = MaxFirstRow;
            hScroll.Visible = contentWidth > ContentRight;
            hScroll.Maximum = Math.Max(0, contentWidth);
            hScroll.LargeChange = Math.Max(1, ContentRight);
            if (!hScroll.Visible) hScroll.Value = 0;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateScrollBars();
        }

        #endregion

        #region Selection

        internal void ClearSelectionInternal()
        {
            foreach (var node in selection) node.SetSelectedQuiet(false);
            if (selection.Count > 0) selectionChanged = true;
            selection.Clear();
            Invalidate();
        }

        internal void OnNodeSelectionChanged(TreeNodeAdv node, bool selected)
        {
            if (selected) selection.Add(node); else selection.Remove(node);
            selectionChanged = true;
            Invalidate();
            RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            if (updateCount > 0 || !selectionChanged) return;
            selectionChanged = false;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SelectByUser(TreeNodeAdv node, Keys modifiers)
        {
            BeginUpdate();
            try
            {
                // MultiSameParent gets the same handling as Multi here, so Control and Shift picks
                // may mix nodes of different parents; the library's MultiSameParent mode keeps a
                // multiple selection under one parent.
                if (SelectionMode != TreeSelectionMode.Single && (modifiers & Keys.Control) != 0)
                {
                    node.IsSelected = !node.IsSelected;
                }
                else if (SelectionMode != TreeSelectionMode.Single && (modifiers & Keys.Shift) != 0 && currentNode != null)
                {
                    int a = RowOf(currentNode), b = RowOf(node);
                    ClearSelectionInternal();
                    for (var i = Math.Min(a, b); i <= Math.Max(a, b); i++)
                    {
                        if (i >= 0) Rows[i].IsSelected = true;
                    }
                }
                else
                {
                    ClearSelectionInternal();
                    node.IsSelected = true;
                }
                CurrentNode = node;
                EnsureVisible(node);
            }
            finally
            {
                EndUpdate();
            }
        }

        #endregion

        #region Layout and painting

        /// <summary>Left edge of the first node control of a node, in client coordinates.</summary>
        private int NodeLeft(TreeNodeAdv node) => Padding.Left + Margin.Left + (node.Level - 1) * Indent + (ShowPlusMinus ? PlusMinusWidth : 0) - HorizontalScrollPosition;

        /// <summary>Bounds of each node control in a row, left to right.</summary>
        internal List<KeyValuePair<NodeControl, Rectangle>> GetControlBounds(TreeNodeAdv node, Graphics graphics, Rectangle rowRect)
        {
            var result = new List<KeyValuePair<NodeControl, Rectangle>>();
            var context = new DrawContext { Graphics = graphics, Font = Font, Enabled = Enabled, Bounds = rowRect };
            var x = NodeLeft(node);
            foreach (var control in NodeControls)
            {
                if (!control.IsVisible(node)) continue;
                context.Font = Font;
                var size = control.MeasureSize(node, context);
                if (size.IsEmpty) continue;
                var width = size.Width + control.LeftMargin;
                if (control.FillWidth) width = Math.Max(width, rowRect.Right - x);
                result.Add(new KeyValuePair<NodeControl, Rectangle>(control, new Rectangle(x + control.LeftMargin, rowRect.Y, width - control.LeftMargin, rowRect.Height)));
                x += width;
            }
            return result;
        }

        internal Rectangle GetNodeControlBounds(TreeNodeAdv node, NodeControl control)
        {
            var rowRect = GetNodeBounds(node);
            if (rowRect.IsEmpty) return Rectangle.Empty;
            using (var g = CreateGraphics())
            {
                return GetControlBounds(node, g, rowRect).FirstOrDefault(p => p.Key == control).Value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var list = Rows;
            var active = Focused || ContainsFocus;
            var maxRight = 0;
            for (var row = vScroll.Value; row < list.Count; row++)
            {
                var y = ColumnHeaderHeight + (row - vScroll.Value) * rowHeight;
                if (y > ClientSize.Height) break;
                var node = list[row];
                var rowRect = new Rectangle(0, y, ContentRight, rowHeight);
                var selectionMode = DrawSelectionMode.None;
                if (node.IsSelected)
                {
                    selectionMode = FullRowSelect ? DrawSelectionMode.FullRowSelect : active ? DrawSelectionMode.Active : DrawSelectionMode.Inactive;
                    var color = active || FullRowSelectInactiveColor.IsEmpty ? FullRowSelectActiveColor : FullRowSelectInactiveColor;
                    if (FullRowSelect)
                    {
                        using (var brush = new SolidBrush(active ? color : ControlPaint.Light(color, 1.2f))) g.FillRectangle(brush, rowRect);
                    }
                }
                var context = new DrawContext { Graphics = g, Font = Font, Enabled = Enabled, DrawSelection = selectionMode, DrawFocus = active && node == currentNode };
                RowDraw?.Invoke(this, new TreeViewRowDrawEventArgs(g, e.ClipRectangle, node, context, row, rowRect));
                if (ShowLines) DrawLines(g, node, rowRect);
                if (ShowPlusMinus && node.CanExpand && (!node.IsExpandedOnce || node.children.Count > 0)) DrawPlusMinus(g, node, rowRect);
                foreach (var pair in GetControlBounds(node, g, rowRect))
                {
                    context.Bounds = pair.Value;
                    context.Font = Font;
                    pair.Key.Draw(node, context);
                    maxRight = Math.Max(maxRight, pair.Value.Right + HorizontalScrollPosition);
                }
            }
            if (DropPosition.Node != null) DrawDropMark(g);
            // Every style other than None, Fixed3D and FixedSingle alike, draws the same one-pixel
            // solid dark line here, so a Fixed3D border shows flat rather than as the sunken edge
            // WinForms gives that style.
            if (borderStyle != BorderStyle.None) ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (maxRight != contentWidth) { contentWidth = maxRight; UpdateScrollBars(); }
        }

        private void DrawLines(Graphics g, TreeNodeAdv node, Rectangle rowRect)
        {
            using (var pen = new Pen(LineColor) { DashStyle = DashStyle.Dot })
            {
                var x = NodeLeft(node) - (ShowPlusMinus ? PlusMinusWidth / 2 : Indent / 2);
                var mid = rowRect.Y + rowRect.Height / 2;
                g.DrawLine(pen, x, mid, x + Indent / 2, mid);
                g.DrawLine(pen, x, rowRect.Y, x, node.NextNode != null ? rowRect.Bottom : mid);
                for (var p = node.Parent; p != null && p != Root; p = p.Parent)
                {
                    var px = NodeLeft(p) - (ShowPlusMinus ? PlusMinusWidth / 2 : Indent / 2);
                    if (p.NextNode != null) g.DrawLine(pen, px, rowRect.Y, px, rowRect.Bottom);
                }
            }
        }

        private Rectangle PlusMinusBounds(TreeNodeAdv node, Rectangle rowRect)
        {
            return new Rectangle(NodeLeft(node) - PlusMinusWidth + 3, rowRect.Y + (rowRect.Height - 9) / 2, 9, 9);
        }

        private void DrawPlusMinus(Graphics g, TreeNodeAdv node, Rectangle rowRect)
        {
            var box = PlusMinusBounds(node, rowRect);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            var mid = box.Y + box.Height / 2;
            g.DrawLine(SystemPens.ControlText, box.X + 2, mid, box.Right - 2, mid);
            if (!node.IsExpanded) g.DrawLine(SystemPens.ControlText, box.X + box.Width / 2, box.Y + 2, box.X + box.Width / 2, box.Bottom - 2);
        }

        private void DrawDropMark(Graphics g)
        {
            var bounds = GetNodeBounds(DropPosition.Node);
            if (bounds.IsEmpty) return;
            using (var pen = new Pen(DragDropMarkColor, DragDropMarkWidth))
            {
                switch (DropPosition.Position)
                {
                    case NodePosition.Inside:
                        g.DrawRectangle(pen, NodeLeft(DropPosition.Node), bounds.Y, bounds.Right - NodeLeft(DropPosition.Node) - 1, bounds.Height - 1);
                        break;
                    case NodePosition.Before:
                        g.DrawLine(pen, NodeLeft(DropPosition.Node), bounds.Y, bounds.Right, bounds.Y);
                        break;
                    default:
                        g.DrawLine(pen, NodeLeft(DropPosition.Node), bounds.Bottom, bounds.Right, bounds.Bottom);
                        break;
                }
            }
        }

        #endregion

        #region Mouse, keyboard, drag and drop

        private TreeNodeAdvMouseEventArgs CreateMouseArgs(MouseEventArgs e)
        {
            var args = new TreeNodeAdvMouseEventArgs(e)
            {
                Node = GetNodeAt(e.Location),
                ViewLocation = e.Location,
                AbsoluteLocation = new Point(e.X + HorizontalScrollPosition, e.Y),
                ModifierKeys = ModifierKeys
            };
            if (args.Node != null)
            {
                using (var g = CreateGraphics())
                {
                    foreach (var pair in GetControlBounds(args.Node, g, GetNodeBounds(args.Node)))
                    {
                        if (pair.Value.Contains(e.Location)) { args.Control = pair.Key; args.ControlBounds = pair.Value; }
                    }
                }
            }
            return args;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused) Focus();
            base.OnMouseDown(e);
            var args = CreateMouseArgs(e);
            mouseDownNode = args.Node;
            mouseDownPoint = e.Location;
            downWasDoubleClick = e.Clicks > 1;
            if (args.Node == null)
            {
                // A click on empty space clears the selection, as the library does.
                ClearSelectionInternal();
                RaiseSelectionChanged();
                return;
            }
            var rowRect = GetNodeBounds(args.Node);
            if (ShowPlusMinus && args.Node.CanExpand && e.Button == MouseButtons.Left && PlusMinusBounds(args.Node, rowRect).Contains(e.Location))
            {
                args.Node.IsExpanded = !args.Node.IsExpanded;
                mouseDownNode = null;
                return;
            }
            wasSelectedOnDown = args.Node.IsSelected && selection.Count == 1;
            if (!(args.Node.IsSelected && e.Button == MouseButtons.Right)) SelectByUser(args.Node, ModifierKeys);
            args.Control?.MouseDown(args);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var args = CreateMouseArgs(e);
            if (args.Node != null && args.Node == mouseDownNode)
            {
                args.Control?.MouseUp(args);
                if (!args.Handled && wasSelectedOnDown && !downWasDoubleClick && e.Button == MouseButtons.Left && args.Control is EditableControl editable && editable.EditEnabled && editable.EditOnClick)
                {
                    // As in the library, the edit starts only when no double click follows.
                    editTimer?.Dispose();
                    editTimer = new Timer { Interval = SystemInformation.DoubleClickTime };
                    editTimer.Tick += (s, a) => { editTimer?.Dispose(); editTimer = null; editable.BeginEdit(); };
                    editTimer.Start();
                }
                NodeMouseClick?.Invoke(this, args);
            }
            mouseDownNode = null;
        }

        private Timer editTimer;
        private bool downWasDoubleClick;

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            editTimer?.Dispose();
            editTimer = null;
            base.OnMouseDoubleClick(e);
            var args = CreateMouseArgs(e);
            if (args.Node == null) return;
            args.Control?.MouseDoubleClick(args);
            NodeMouseDoubleClick?.Invoke(this, args);
            if (!args.Handled && args.Node.CanExpand && e.Button == MouseButtons.Left) args.Node.IsExpanded = !args.Node.IsExpanded;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mouseDownNode != null && e.Button != MouseButtons.None)
            {
                var drag = SystemInformation.DragSize;
                if (Math.Abs(e.X - mouseDownPoint.X) > drag.Width || Math.Abs(e.Y - mouseDownPoint.Y) > drag.Height)
                {
                    mouseDownNode = null;
                    ItemDrag?.Invoke(this, new ItemDragEventArgs(e.Button, selection.ToArray()));
                }
                return;
            }
            if (!ShowNodeToolTips) return;
            var args = CreateMouseArgs(e);
            var text = args.Node != null && args.Control != null ? args.Control.GetToolTip(args.Node) : null;
            if (text != currentToolTip)
            {
                currentToolTip = text;
                toolTip.SetToolTip(this, text ?? string.Empty);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!vScroll.Visible) return;
            vScroll.Value = Math.Max(0, Math.Min(MaxFirstRow, vScroll.Value - e.Delta / 120 * SystemInformation.MouseWheelScrollLines));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
                case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown: case Keys.Return:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            foreach (var control in NodeControls.ToList())
            {
                if (e.Handled) return;
                control.KeyDown(e);
            }
            if (e.Handled) return;
            var list = Rows;
            if (list.Count == 0) return;
            var row = currentNode != null ? RowOf(currentNode) : -1;
            var target = row;
            switch (e.KeyCode)
            {
                case Keys.Up: target = Math.Max(0, row - 1); break;
                case Keys.Down: target = Math.Min(list.Count - 1, row + 1); break;
                case Keys.PageUp: target = Math.Max(0, row - VisibleRowCount); break;
                case Keys.PageDown: target = Math.Min(list.Count - 1, row + VisibleRowCount); break;
                case Keys.Home: target = 0; break;
                case Keys.End: target = list.Count - 1; break;
                case Keys.Left:
                    if (currentNode == null) return;
                    if (currentNode.IsExpanded) currentNode.Collapse();
                    else if (currentNode.Parent != Root) target = RowOf(currentNode.Parent);
                    break;
                case Keys.Right:
                    if (currentNode == null) return;
                    if (!currentNode.IsExpanded) currentNode.Expand();
                    else if (currentNode.children.Count > 0) target = row + 1;
                    break;
                default:
                    return;
            }
            e.Handled = true;
            if (target >= 0 && target != row) SelectByUser(Rows[target], e.Modifiers);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            foreach (var control in NodeControls.ToList())
            {
                if (e.Handled) return;
                control.KeyUp(e);
            }
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            var point = PointToClient(new Point(drgevent.X, drgevent.Y));
            var node = GetNodeAt(point);
            var position = NodePosition.Inside;
            if (node != null)
            {
                var bounds = GetNodeBounds(node);
                var offset = point.Y - bounds.Y;
                position = offset < bounds.Height / 4 ? NodePosition.Before : offset > bounds.Height * 3 / 4 ? NodePosition.After : NodePosition.Inside;
            }
            DropPosition = new DropPosition { Node = node, Position = position };
            Invalidate();
            base.OnDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            DropPosition = new DropPosition();
            Invalidate();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DropPosition = new DropPosition();
            Invalidate();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Model = null;
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private class NodeControlsCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv tree;

            public NodeControlsCollection(TreeViewAdv tree) => this.tree = tree;

            protected override void InsertItem(int index, NodeControl item)
            {
                base.InsertItem(index, item);
                item.Parent = tree;
                tree.Invalidate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
                tree.Invalidate();
            }
        }
    }
}
