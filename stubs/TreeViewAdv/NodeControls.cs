// Stand-in for Aga.Controls.Tree.NodeControls (TreeViewAdv library): the pieces a row is drawn
// from - icons, text, editable text boxes and check boxes - bound to a property of the node.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class NodeControl : Component
    {
        [Browsable(false)] public TreeViewAdv Parent { get; internal set; }
        public TreeColumn ParentColumn { get; set; }
        public int LeftMargin { get; set; }
        public IToolTipProvider ToolTipProvider { get; set; }
        /// <summary>A control that fills the rest of the row to the right.</summary>
        public virtual bool FillWidth => false;

        public abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);
        public abstract void Draw(TreeNodeAdv node, DrawContext context);

        public virtual string GetToolTip(TreeNodeAdv node)
        {
            var provider = ToolTipProvider ?? Parent?.DefaultToolTipProvider;
            return provider?.GetToolTip(node, this);
        }

        /// <summary>Asked per node whether the control shows there; Value starts as true.</summary>
        public event EventHandler<NodeControlValueEventArgs> IsVisibleValueNeeded;

        internal bool IsVisible(TreeNodeAdv node)
        {
            if (IsVisibleValueNeeded == null) return true;
            var args = new NodeControlValueEventArgs(node) { Value = true };
            IsVisibleValueNeeded(this, args);
            return !(args.Value is bool visible) || visible;
        }

        public virtual void MouseDown(TreeNodeAdvMouseEventArgs args) { }
        public virtual void MouseUp(TreeNodeAdvMouseEventArgs args) { }
        public virtual void MouseDoubleClick(TreeNodeAdvMouseEventArgs args) { }
        public virtual void KeyDown(KeyEventArgs args) { }
        public virtual void KeyUp(KeyEventArgs args) { }
    }

    public class NodeControlValueEventArgs : EventArgs
    {
        public NodeControlValueEventArgs(TreeNodeAdv node) => Node = node;
        public TreeNodeAdv Node { get; }
        public object Value { get; set; }
    }

    /// <summary>Reads and writes the property named by DataPropertyName on the node's Tag.</summary>
    public abstract class BindableControl : NodeControl
    {
        public string DataPropertyName { get; set; } = string.Empty;

        public virtual object GetValue(TreeNodeAdv node)
        {
            return FindProperty(node)?.GetValue(node.Tag, null);
        }

        public virtual void SetValue(TreeNodeAdv node, object value)
        {
            var property = FindProperty(node);
            if (property == null || !property.CanWrite) return;
            property.SetValue(node.Tag, value, null);
        }

        private PropertyInfo FindProperty(TreeNodeAdv node)
        {
            if (node?.Tag == null || string.IsNullOrEmpty(DataPropertyName)) return null;
            // The most derived declaration wins, so a "new" property hides the base one.
            for (var type = node.Tag.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(DataPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }
    }

    public abstract class InteractiveControl : BindableControl
    {
        public bool EditEnabled { get; set; }
    }

    /// <summary>A control whose value is edited in a child editor laid over the node.</summary>
    public abstract class EditableControl : InteractiveControl
    {
        private Control editor;
        private TreeNodeAdv editNode;

        /// <summary>
        /// EditOnClick is only stored: no mouse handler here starts an edit, while in the library a
        /// click on the already selected node begins one.
        /// </summary>
        public bool EditOnClick { get; set; } = true;

        /// <summary>Raised before the editor is created; setting Cancel keeps the node from being edited.</summary>
        public event CancelEventHandler EditorShowing;
        public event EventHandler EditorHided;

        protected abstract Control CreateEditor(TreeNodeAdv node);
        protected abstract Size CalculateEditorSize(EditorContext context);
        protected abstract void DoApplyChanges(TreeNodeAdv node, Control editor);
        protected virtual void DisposeEditor(Control editor) => editor.Dispose();

        public override void KeyDown(KeyEventArgs args)
        {
            if (args.KeyCode == Keys.F2 && EditEnabled && editor == null)
            {
                BeginEdit();
                args.Handled = true;
            }
        }

        /// <summary>Edits the current node; called by code this works whether or not EditEnabled is set.</summary>
        public void BeginEdit()
        {
            var tree = Parent;
            var node = tree?.CurrentNode;
            if (node == null || editor != null) return;
            tree.EnsureVisible(node);
            var bounds = tree.GetNodeControlBounds(node, this);
            if (bounds.IsEmpty) return;
            var showing = new CancelEventArgs();
            EditorShowing?.Invoke(this, showing);
            if (showing.Cancel) return;
            var control = CreateEditor(node);
            if (control == null) return;
            var context = new EditorContext { CurrentNode = node, Editor = control, Owner = this, Bounds = bounds };
            var size = CalculateEditorSize(context);
            control.Bounds = new Rectangle(bounds.X, bounds.Y + Math.Max(0, (bounds.Height - size.Height) / 2), Math.Max(size.Width, bounds.Width), size.Height);
            editor = control;
            editNode = node;
            control.KeyDown += EditorKeyDown;
            control.LostFocus += EditorLostFocus;
            tree.Controls.Add(control);
            control.Focus();
        }

        public void EndEdit(bool applyChanges)
        {
            var control = editor;
            if (control == null) return;
            editor = null;
            control.KeyDown -= EditorKeyDown;
            control.LostFocus -= EditorLostFocus;
            try
            {
                if (applyChanges) DoApplyChanges(editNode, control);
            }
            finally
            {
                var tree = Parent;
                tree?.Controls.Remove(control);
                DisposeEditor(control);
                editNode = null;
                tree?.Focus();
                tree?.Invalidate();
                EditorHided?.Invoke(this, EventArgs.Empty);
            }
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) { e.Handled = true; EndEdit(false); }
            else if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; EndEdit(true); }
        }

        private void EditorLostFocus(object sender, EventArgs e) => EndEdit(true);
    }

    /// <summary>Draws the node's value as text.</summary>
    public abstract class BaseTextControl : EditableControl
    {
        private Font font;

        public Font Font
        {
            get => font ?? Parent?.Font ?? Control.DefaultFont;
            set => font = value;
        }

        public HorizontalAlignment TextAlign { get; set; } = HorizontalAlignment.Left;
        /// <summary>
        /// IncrementalSearchEnabled and UseCompatibleTextRendering are only stored. This stub
        /// always measures and draws text with TextRenderer, while the library draws with
        /// Graphics.DrawString when compatible rendering is set.
        /// </summary>
        public bool IncrementalSearchEnabled { get; set; }
        public bool UseCompatibleTextRendering { get; set; }

        public virtual string GetLabel(TreeNodeAdv node) => GetValue(node)?.ToString() ?? string.Empty;

        protected virtual bool HasCustomFont(TreeNodeAdv node) => false;
        protected virtual Font GetCustomFont(TreeNodeAdv node) => Font;
        protected virtual bool ValidateNode(TreeNodeAdv node) => true;
        protected virtual Color GetInvalidNodeTextColor() => Color.Red;

        private Font FontFor(TreeNodeAdv node) => HasCustomFont(node) ? GetCustomFont(node) ?? Font : Font;

        protected Size GetLabelSize(TreeNodeAdv node, DrawContext context)
        {
            var text = GetLabel(node);
            var size = TextRenderer.MeasureText(context.Graphics, string.IsNullOrEmpty(text) ? " " : text, context.Font ?? Font, Size.Empty, TextFormatFlags.NoPadding);
            return new Size(size.Width + 2, size.Height);
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            context.Font = FontFor(node);
            return GetLabelSize(node, context);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var drawFont = FontFor(node);
            var color = !ValidateNode(node) ? GetInvalidNodeTextColor()
                : context.DrawSelection == DrawSelectionMode.Active || context.DrawSelection == DrawSelectionMode.FullRowSelect && Parent != null && Parent.Focused
                    ? SystemColors.HighlightText
                    : context.Enabled ? (Parent?.ForeColor ?? SystemColors.ControlText) : SystemColors.GrayText;
            var bounds = context.Bounds;
            if (context.DrawSelection == DrawSelectionMode.Active || context.DrawSelection == DrawSelectionMode.Inactive)
            {
                context.Graphics.FillRectangle(context.DrawSelection == DrawSelectionMode.Active ? SystemBrushes.Highlight : SystemBrushes.InactiveBorder, bounds);
            }
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis
                | (TextAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(context.Graphics, GetLabel(node), drawFont, bounds, color, flags);
            if (context.DrawFocus && context.DrawSelection != DrawSelectionMode.FullRowSelect) ControlPaint.DrawFocusRectangle(context.Graphics, bounds);
        }
    }

    /// <summary>Text bound to a property, edited in a TextBox.</summary>
    public class NodeTextBox : BaseTextControl
    {
        protected virtual TextBox CreateTextBox() => new TextBox { BorderStyle = BorderStyle.FixedSingle, Font = Font };

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            var textBox = CreateTextBox();
            textBox.TextAlign = TextAlign;
            textBox.Text = GetLabel(node);
            return textBox;
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            var textBox = (TextBox)context.Editor;
            var size = TextRenderer.MeasureText(textBox.Text + "  ", textBox.Font);
            return new Size(Math.Max(context.Bounds.Width, size.Width + 6), textBox.PreferredHeight);
        }

        /// <summary>Raised after an edit changed the label.</summary>
        public event EventHandler LabelChanged;

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            var label = ((TextBox)editor).Text;
            if (label == GetLabel(node)) return;
            SetValue(node, label);
            LabelChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>An image bound to a property; subclasses choose the image in GetIcon.</summary>
    public class NodeIcon : BindableControl
    {
        protected virtual Image GetIcon(TreeNodeAdv node) => GetValue(node) as Image;

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            var image = GetIcon(node);
            return image == null ? Size.Empty : image.Size;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var image = GetIcon(node);
            if (image == null) return;
            var bounds = context.Bounds;
            context.Graphics.DrawImage(image, bounds.X, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
        }
    }

    /// <summary>An icon that depends on the node's state (leaf, open, closed).</summary>
    public class NodeStateIcon : NodeIcon
    {
        /// <summary>
        /// No GetIcon override is given here, so this stub draws only the image of the bound value,
        /// unlike the library's NodeStateIcon, which picks its built-in leaf, open and closed
        /// images.
        /// </summary>
        protected static Image MakeTransparent(Image image)
        {
            var bitmap = new Bitmap(image);
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            return bitmap;
        }
    }

    /// <summary>A check box bound to a CheckState or bool property.</summary>
    public class NodeCheckBox : InteractiveControl
    {
        private const int Size = 13;

        public NodeCheckBox() { }
        public NodeCheckBox(string propertyName) => DataPropertyName = propertyName;

        public bool ThreeState { get; set; }
        public event EventHandler<TreePathEventArgs> CheckStateChanged;

        protected virtual CheckState GetCheckState(TreeNodeAdv node)
        {
            var value = GetValue(node);
            return value is CheckState state ? state : value is bool b && b ? CheckState.Checked : CheckState.Unchecked;
        }

        protected virtual void SetCheckState(TreeNodeAdv node, CheckState value)
        {
            var current = GetValue(node);
            SetValue(node, current is bool ? value == CheckState.Checked : value);
            CheckStateChanged?.Invoke(this, new TreePathEventArgs(Parent?.GetPath(node)));
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context) => new Size(Size, Size);

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var bounds = context.Bounds;
            var state = GetCheckState(node);
            var visual = state == CheckState.Checked ? ButtonState.Checked : state == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
            ControlPaint.DrawCheckBox(context.Graphics, bounds.X, bounds.Y + (bounds.Height - Size) / 2, Size, Size, visual | (EditEnabled ? 0 : ButtonState.Inactive));
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Button != MouseButtons.Left || !EditEnabled) return;
            SetCheckState(args.Node, NextState(GetCheckState(args.Node)));
            args.Handled = true;
            Parent?.Invalidate();
        }

        public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args) => args.Handled = true;

        public override void KeyDown(KeyEventArgs args)
        {
            var node = Parent?.CurrentNode;
            if (args.KeyCode != Keys.Space || !EditEnabled || node == null) return;
            SetCheckState(node, NextState(GetCheckState(node)));
            args.Handled = true;
            Parent.Invalidate();
        }

        private CheckState NextState(CheckState state)
        {
            switch (state)
            {
                case CheckState.Unchecked: return CheckState.Checked;
                case CheckState.Checked: return ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
                default: return CheckState.Unchecked;
            }
        }
    }
}
