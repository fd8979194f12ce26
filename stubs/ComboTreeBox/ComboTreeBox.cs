// Stand-in for the ComboTreeBox control: a combo box whose drop-down is a tree of ComboTreeNodes;
// the box shows the selected node (or its path) with its image.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public class ComboTreeNode
{
    public ComboTreeNode() : this(string.Empty) { }

    public ComboTreeNode(string text)
    {
        Text = text;
        Nodes = new ComboTreeNodeCollection(this);
    }

    public string Text { get; set; }
    public object Tag { get; set; }
    public int ImageIndex { get; set; } = -1;
    public int ExpandedImageIndex { get; set; } = -1;
    /// <summary>When set, a line is drawn under the node in the drop-down.</summary>
    public Pen Underline { get; set; }
    public ComboTreeNode Parent { get; internal set; }
    public ComboTreeNodeCollection Nodes { get; }
    internal ComboTreeBox Owner => Parent != null ? Parent.Owner : OwnerBox;
    internal ComboTreeBox OwnerBox { get; set; }

    public string GetFullPath(string separator)
    {
        return Parent == null ? Text : Parent.GetFullPath(separator) + separator + Text;
    }

    public override string ToString() => Text;
}

/// <summary>
/// Tells the box of changes by calling it directly and raises no CollectionChanged event, which the
/// library's node collection raises for each change.
/// </summary>
public class ComboTreeNodeCollection : IList<ComboTreeNode>
{
    private readonly List<ComboTreeNode> items = new List<ComboTreeNode>();
    private readonly ComboTreeNode owner;
    private readonly ComboTreeBox box;

    internal ComboTreeNodeCollection(ComboTreeNode owner) => this.owner = owner;
    internal ComboTreeNodeCollection(ComboTreeBox box) => this.box = box;

    private ComboTreeBox Box => box ?? owner?.Owner;

    public ComboTreeNode this[int index]
    {
        get => items[index];
        set { RemoveAt(index); Insert(index, value); }
    }

    public int Count => items.Count;
    public bool IsReadOnly => false;

    public void Add(ComboTreeNode item) => Add(item, true);

    /// <summary>Adds a node; with fireEvents false the box is not told until the next change.</summary>
    public void Add(ComboTreeNode item, bool fireEvents)
    {
        Attach(item);
        items.Add(item);
        if (fireEvents) Box?.OnNodesChanged();
    }

    public void AddRange(IEnumerable<ComboTreeNode> nodes)
    {
        foreach (var node in nodes) Add(node, false);
        Box?.OnNodesChanged();
    }

    public void Insert(int index, ComboTreeNode item)
    {
        Attach(item);
        items.Insert(index, item);
        Box?.OnNodesChanged();
    }

    public void Clear() => Clear(true);

    public void Clear(bool fireEvents)
    {
        foreach (var item in items) { item.Parent = null; item.OwnerBox = null; }
        items.Clear();
        if (fireEvents) Box?.OnNodesChanged();
        else Box?.ForgetRemovedSelection();
    }

    public bool Remove(ComboTreeNode item)
    {
        if (!items.Remove(item)) return false;
        item.Parent = null;
        item.OwnerBox = null;
        Box?.OnNodesChanged();
        return true;
    }

    public void RemoveAt(int index) => Remove(items[index]);
    public int IndexOf(ComboTreeNode item) => items.IndexOf(item);
    public bool Contains(ComboTreeNode item) => items.Contains(item);
    public void CopyTo(ComboTreeNode[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
    public IEnumerator<ComboTreeNode> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

    private void Attach(ComboTreeNode item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));
        item.Parent = owner;
        item.OwnerBox = box;
    }
}

public class ComboTreeBox : Control
{
    private readonly ToolStripDropDown dropDown;
    private readonly TreeView treeView;
    private ComboTreeNode selectedNode;
    private bool allWhite;

    public ComboTreeBox()
    {
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
            | ControlStyles.Selectable | ControlStyles.UserPaint, true);
        Nodes = new ComboTreeNodeCollection(this);
        // The drop-down is a standard TreeView, whereas the library's ComboTreeBox draws its own
        // list of nodes with its own scroll bar.
        treeView = new TreeView { BorderStyle = BorderStyle.None, HideSelection = false, FullRowSelect = true, DrawMode = TreeViewDrawMode.OwnerDrawText, ShowLines = false };
        treeView.DrawNode += TreeViewDrawNode;
        treeView.NodeMouseClick += (s, e) => { if (e.Button == MouseButtons.Left && !IsExpanderHit(e)) Choose(e.Node); };
        treeView.KeyDown += (s, e) =>
        {
            if (e.KeyCode == Keys.Enter && treeView.SelectedNode != null) { Choose(treeView.SelectedNode); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { DroppedDown = false; e.Handled = true; }
        };
        dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = false };
        dropDown.Items.Add(new ToolStripControlHost(treeView) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false });
        dropDown.Closed += (s, e) => Invalidate();
        Size = new Size(121, 21);
    }

    public event EventHandler SelectedNodeChanged;

    public ComboTreeNodeCollection Nodes { get; }
    public ImageList Images { get; set; }
    public string NullValue { get; set; } = string.Empty;
    public bool ShowPath { get; set; }
    public string PathSeparator { get; set; } = @"\";

    /// <summary>A white box with a flat arrow instead of the button look.</summary>
    public bool AllWhite
    {
        get => allWhite;
        set { allWhite = value; Invalidate(); }
    }

    /// <summary>Every node, depth first.</summary>
    public IEnumerable<ComboTreeNode> AllNodes => Flatten(Nodes);

    private static IEnumerable<ComboTreeNode> Flatten(IEnumerable<ComboTreeNode> nodes) =>
        nodes.SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes)));

    public ComboTreeNode SelectedNode
    {
        get => selectedNode;
        set
        {
            if (selectedNode == value) return;
            selectedNode = value;
            Invalidate();
            SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool DroppedDown
    {
        get => dropDown.Visible;
        set
        {
            if (value == dropDown.Visible) return;
            if (!value) { dropDown.Close(); return; }
            FillTree();
            var height = Math.Min(300, Math.Max(treeView.ItemHeight, treeView.ItemHeight * (treeView.GetNodeCount(true) + 1)));
            var host = (ToolStripControlHost)dropDown.Items[0];
            host.Size = new Size(Width, height);
            dropDown.Size = new Size(Width, height);
            dropDown.Show(this, new Point(0, Height));
            treeView.Focus();
        }
    }

    internal void OnNodesChanged()
    {
        ForgetRemovedSelection();
        Invalidate();
    }

    internal void ForgetRemovedSelection()
    {
        if (selectedNode != null && !AllNodes.Contains(selectedNode)) SelectedNode = null;
    }

    private void FillTree()
    {
        treeView.BeginUpdate();
        treeView.Nodes.Clear();
        treeView.ImageList = Images;
        treeView.Font = Font;
        AddTreeNodes(treeView.Nodes, Nodes);
        treeView.EndUpdate();
    }

    private void AddTreeNodes(TreeNodeCollection target, IEnumerable<ComboTreeNode> nodes)
    {
        foreach (var node in nodes)
        {
            var index = Images != null && node.ImageIndex >= 0 ? node.ImageIndex : -1;
            // Each drop-down entry gets only ImageIndex, even when the node is expanded; in the
            // library an expanded node shows its ExpandedImageIndex in the drop-down.
            var treeNode = new TreeNode(node.Text) { Tag = node, ImageIndex = index, SelectedImageIndex = index };
            target.Add(treeNode);
            AddTreeNodes(treeNode.Nodes, node.Nodes);
            if (node == selectedNode) { treeView.SelectedNode = treeNode; treeNode.EnsureVisible(); }
        }
    }

    private static bool IsExpanderHit(TreeNodeMouseClickEventArgs e) => e.Node.Nodes.Count > 0 && e.X < e.Node.Bounds.Left - 16;

    private void Choose(TreeNode treeNode)
    {
        SelectedNode = treeNode.Tag as ComboTreeNode;
        DroppedDown = false;
        Focus();
    }

    private void TreeViewDrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        e.DrawDefault = true;
        if ((e.Node.Tag as ComboTreeNode)?.Underline is Pen pen)
        {
            var y = e.Bounds.Bottom - 1;
            e.Graphics.DrawLine(pen, 0, y, treeView.ClientSize.Width, y);
        }
    }

    private string DisplayText => selectedNode == null ? NullValue : ShowPath ? selectedNode.GetFullPath(PathSeparator) : selectedNode.Text;

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        var bounds = ClientRectangle;
        if (allWhite)
        {
            g.Clear(Color.White);
            ControlPaint.DrawBorder(g, bounds, Focused ? SystemColors.Highlight : SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
        else
        {
            ButtonRenderer.DrawButton(g, bounds, DroppedDown ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
        }
        var x = 3;
        var imageIndex = selectedNode == null ? -1 : DroppedDown && selectedNode.ExpandedImageIndex >= 0 ? selectedNode.ExpandedImageIndex : selectedNode.ImageIndex;
        if (Images != null && imageIndex >= 0 && imageIndex < Images.Images.Count)
        {
            var image = Images.Images[imageIndex];
            g.DrawImage(image, x, (Height - image.Height) / 2, image.Width, image.Height);
            x += image.Width + 3;
        }
        var textBounds = new Rectangle(x, 0, Width - x - 18, Height);
        TextRenderer.DrawText(g, DisplayText, Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText,
            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        var cx = Width - 9;
        var cy = Height / 2;
        g.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
            new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        if (Focused && !allWhite) ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(bounds, -3, -3));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        Focus();
        if (e.Button == MouseButtons.Left) DroppedDown = !DroppedDown;
    }

    protected override bool IsInputKey(Keys keyData) => (keyData & Keys.KeyCode) == Keys.Down || (keyData & Keys.KeyCode) == Keys.Up || base.IsInputKey(keyData);

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down)) { DroppedDown = true; e.Handled = true; return; }
        var all = AllNodes.ToList();
        var index = selectedNode != null ? all.IndexOf(selectedNode) : -1;
        if (e.KeyCode == Keys.Down && index + 1 < all.Count) { SelectedNode = all[index + 1]; e.Handled = true; }
        else if (e.KeyCode == Keys.Up && index > 0) { SelectedNode = all[index - 1]; e.Handled = true; }
    }

    protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
    protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

    protected override void Dispose(bool disposing)
    {
        if (disposing) dropDown.Dispose();
        base.Dispose(disposing);
    }
}
