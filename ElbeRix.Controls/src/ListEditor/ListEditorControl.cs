/*
 * Stacks arbitrary content controls as rows, each wrapped with + and - buttons. A custom control
 * collection turns every Controls.Add into a wrapped row and every Remove into removal of the
 * wrapper, then reruns DoLayout. DoLayout positions the rows by child index and, unless the panel
 * scrolls or fills, sizes the panel to them. Button clicks go from a row back to the owner, which
 * asks AddButtonClick for a new content control or RemoveButtonClick for permission, then changes
 * the collection and raises RowAdded, RowRemoved and RulesChanged. Row order is the child index,
 * so moving a row means changing that index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.ListEditor
{
    /// <summary>
    /// Edits a list of rows stacked top to bottom. A control added to Controls is wrapped in a
    /// ListEditorRowControl with + (add a row below) and - (remove this row) buttons; AddButtonClick
    /// supplies the control of a new row, RemoveButtonClick may cancel a removal.
    /// </summary>
    public class ListEditorControl : Panel
    {
        private bool border;
        private Color borderColor = Color.Black;
        private bool hideAddRemoveButtons;

        public ListEditorControl()
        {
            // ResizeRedraw repaints the whole panel on resize, so the border drawn in OnPaint
            // follows the new edges.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler<AddButtonClickEventArgs> AddButtonClick;

        public event EventHandler<RemoveButtonClickEventArgs> RemoveButtonClick;

        public event EventHandler<RowAddedEventArgs> RowAdded;

        public event Action RowRemoved;

        /// <summary>Raised when rows are added, removed or moved.</summary>
        public event EventHandler RulesChanged;

        [DefaultValue(false)]
        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        [DefaultValue(false)]
        public bool HideAddRemoveButtons
        {
            get { return hideAddRemoveButtons; }
            set
            {
                hideAddRemoveButtons = value;
                foreach (var row in Rows)
                {
                    // Rows already present are updated here; rows added later take the setting in
                    // OnRowAdded.
                    row.ButtonsVisible = !value;
                }
                DoLayout();
            }
        }

        [Browsable(false)]
        public IEnumerable<Control> RowContentControls => Rows.Select(r => r.ContentControl).ToList();

        /// <summary>
        /// The order is the child index, which OnAddClicked changes with SetChildIndex to put a new
        /// row below its source.
        /// </summary>
        private IEnumerable<ListEditorRowControl> Rows => Controls.OfType<ListEditorRowControl>().OrderBy(r => Controls.GetChildIndex(r));

        /// <summary>
        /// Swapping in RowCollection routes every Controls.Add and Controls.Remove on this panel
        /// through the wrapping and layout below.
        /// </summary>
        protected override ControlCollection CreateControlsInstance() => new RowCollection(this);

        /// <summary>Stacks the rows in their order and fits the control's height to them.</summary>
        public void DoLayout()
        {
            // With a border, rows start one pixel in and are two pixels narrower. For example, two
            // rows of height 24 go at y 1 and y 25, top ends at 49, and the panel height becomes
            // 50.
            var top = border ? 1 : 0;
            foreach (var row in Rows)
            {
                // With AutoScroll on, the scroll offset is subtracted so the rows stay placed
                // relative to the scrolled view.
                row.SetBounds(border ? 1 : 0, top - (AutoScroll ? VerticalScroll.Value : 0), ClientSize.Width - (border ? 2 : 0), row.PreferredRowHeight);
                top += row.Height;
            }
            // A docked-fill or scrolling panel gets its height from outside, so only a free panel
            // is resized. Math.Max keeps at least one pixel when there are no rows.
            if (!AutoScroll && Dock != DockStyle.Fill)
            {
                Height = Math.Max(top + (border ? 1 : 0), 1);
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            DoLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (border)
            {
                using (var pen = new Pen(borderColor))
                {
                    // The minus one keeps the one-pixel rectangle inside the client area.
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
        }

        internal void OnAddClicked(ListEditorRowControl row)
        {
            var args = new AddButtonClickEventArgs(row.ContentControl);
            AddButtonClick?.Invoke(this, args);
            // A handler that sets nothing, or no handler at all, leaves ControlToAdd null, so no
            // row is added.
            if (args.ControlToAdd == null)
            {
                return;
            }
            // Add wraps the control, raises RowAdded and RulesChanged, and gives the row the last
            // child index, so Last finds it.
            Controls.Add(args.ControlToAdd);
            var added = Rows.Last();
            // Example: rows are at indices 0, 1 and 2, and + is clicked on row 0. The new row
            // arrives at 3 and is moved to 1, and the old rows 1 and 2 shift to 2 and 3, so it
            // shows directly below the clicked row. The layout runs again to show that order.
            Controls.SetChildIndex(added, Controls.GetChildIndex(row) + 1);
            DoLayout();
        }

        internal void OnRemoveClicked(ListEditorRowControl row)
        {
            var args = new RemoveButtonClickEventArgs(row.ContentControl);
            RemoveButtonClick?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            // Disposing the wrapper also disposes its content control and buttons. RowRemoved
            // fires only after the row is gone, so handlers that count rows see the new count.
            Controls.Remove(row);
            row.Dispose();
            RowRemoved?.Invoke();
            DoLayout();
            OnRulesChanged();
        }

        private void OnRowAdded(ListEditorRowControl row)
        {
            row.ButtonsVisible = !hideAddRemoveButtons;
            RowAdded?.Invoke(this, new RowAddedEventArgs(row.ContentControl));
            OnRulesChanged();
        }

        private void OnRulesChanged()
        {
            RulesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Wraps every control added that is not a row into a row.</summary>
        private class RowCollection : ControlCollection
        {
            private readonly ListEditorControl owner;

            public RowCollection(ListEditorControl owner)
                : base(owner)
            {
                this.owner = owner;
            }

            public override void Add(Control value)
            {
                if (value == null)
                {
                    return;
                }
                // A ListEditorRowControl passes through unwrapped, so adding an existing row does
                // not nest it.
                var row = value as ListEditorRowControl ?? new ListEditorRowControl(owner, value);
                base.Add(row);
                // New controls go to the end of the list (WinForms would put them first).
                owner.OnRowAdded(row);
                owner.DoLayout();
            }

            public override void Remove(Control value)
            {
                // Accepts either the wrapper or its content control; for content, the first row
                // holding it is removed.
                base.Remove(value as ListEditorRowControl ?? this.OfType<ListEditorRowControl>().FirstOrDefault(r => r.ContentControl == value));
                owner.DoLayout();
            }
        }

        public class AddButtonClickEventArgs : EventArgs
        {
            public AddButtonClickEventArgs(Control sourceRowContentControl)
            {
                SourceRowContentControl = sourceRowContentControl;
            }

            public Control SourceRowContentControl { get; }

            /// <summary>The content control of the new row; null adds no row.</summary>
            public Control ControlToAdd { get; set; }
        }

        public class RemoveButtonClickEventArgs : CancelEventArgs
        {
            public RemoveButtonClickEventArgs(Control rowContentControl)
            {
                RowContentControl = rowContentControl;
            }

            public Control RowContentControl { get; }
        }

        public class RowAddedEventArgs : EventArgs
        {
            public RowAddedEventArgs(Control rowContentControl)
            {
                RowContentControl = rowContentControl;
            }

            public Control RowContentControl { get; }
        }
    }

    /// <summary>One row of a ListEditorControl: the content control and its + / - buttons.</summary>
    public class ListEditorRowControl : UserControl
    {
        private readonly Panel buttons;

        /// <summary>
        /// The + and - clicks call back into the owner with this row, so the owner can find the
        /// row's index and raise its events.
        /// </summary>
        public ListEditorRowControl(ListEditorControl owner, Control contentControl)
        {
            ContentControl = contentControl;
            // 48 pixels hold both 22-pixel buttons, placed at x 1 and x 24.
            buttons = new Panel { Dock = DockStyle.Right, Width = 48 };
            var add = new Button { Text = "+", FlatStyle = FlatStyle.Flat, Size = new Size(22, 22), Location = new Point(1, 1), TabStop = false };
            var remove = new Button { Text = "-", FlatStyle = FlatStyle.Flat, Size = new Size(22, 22), Location = new Point(24, 1), TabStop = false };
            add.Click += (s, e) => owner.OnAddClicked(this);
            remove.Click += (s, e) => owner.OnRemoveClicked(this);
            buttons.Controls.Add(add);
            buttons.Controls.Add(remove);
            // The content keeps its own height (the row follows it) and fills the width left of the buttons.
            contentControl.Location = Point.Empty;
            Controls.Add(contentControl);
            Controls.Add(buttons);
            contentControl.SizeChanged += (s, e) =>
            {
                // The list is laid out again only when the content's height differs from the
                // row's, so the row grows or shrinks with its content. A content under 24 pixels
                // high always differs, because rows are at least 24 high.
                if (contentControl.Height != Height)
                {
                    owner.DoLayout();
                }
            };
        }

        public Control ContentControl { get; }

        public bool ButtonsVisible
        {
            get { return buttons.Visible; }
            set { buttons.Visible = value; }
        }

        /// <summary>
        /// Rows are at least 24 pixels high, so a content 40 pixels high gives a 40-pixel row and
        /// one 10 pixels high gives a 24-pixel row.
        /// </summary>
        internal int PreferredRowHeight => Math.Max(24, ContentControl.Height);

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Content gets the full width when the buttons are hidden, and 48 pixels less
            // otherwise.
            ContentControl.Width = ClientSize.Width - (buttons.Visible ? buttons.Width : 0);
        }
    }
}
