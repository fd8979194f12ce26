/*
 * A FlowLayoutPanel that shows each object of the observable Rows collection as a RowPanel,
 * stacked top-down with scrolling. Each RowPanel wraps the control a CreateRow handler supplies,
 * or a Label with the item's text. Every change to Rows rebuilds the child list in the
 * collection's order: panels of items still present are reused and the others are disposed. A
 * mouse down or focus entering anywhere in a row sets SelectedItem, which recolors the rows and
 * raises SelectionChanged. MoveUp and MoveDown reorder Rows, which triggers the same rebuild, and
 * with LockFirstRow they keep the first item in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.ViewListBox
{
    /// <summary>
    /// A list whose rows are controls: every item of Rows gets a row control from CreateRow, shown
    /// top to bottom. Clicking a row selects its item. With LockFirstRow the first item stays first.
    /// </summary>
    public class ViewListBox : FlowLayoutPanel
    {
        /// <summary>
        /// Background of the selected row; Highlight gives every other row the list's own
        /// BackColor.
        /// </summary>
        private static readonly Color SelectedColor = Color.FromArgb(204, 232, 255);
        /// <summary>
        /// Always null or an item of Rows: the setter drops values not in Rows, and a rebuild
        /// clears it when its item is removed.
        /// </summary>
        private object selectedItem;

        public ViewListBox()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            Rows.CollectionChanged += Rows_CollectionChanged;
        }

        /// <summary>
        /// Raised once for each item that has no row yet; a handler sets Control, and when none
        /// does, the item's ToString text is shown in a Label.
        /// </summary>
        public event EventHandler<CreateRowEventArgs> CreateRow;

        public event EventHandler SelectionChanged;

        [Browsable(false)]
        public ObservableCollection<object> Rows { get; } = new ObservableCollection<object>();

        [DefaultValue(false)]
        public bool LockFirstRow { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // An object not in Rows counts as null, so setting one clears the selection.
                var item = value != null && Rows.Contains(value) ? value : null;
                // Equals also covers null to null, so SelectionChanged fires only on a real
                // change.
                if (Equals(item, selectedItem))
                {
                    return;
                }
                selectedItem = item;
                Highlight();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return selectedItem == null ? -1 : Rows.IndexOf(selectedItem); }
            // Any index outside 0..Count-1, such as -1, clears the selection.
            set { SelectedItem = value >= 0 && value < Rows.Count ? Rows[value] : null; }
        }

        public void MoveUp(object item)
        {
            var index = Rows.IndexOf(item);
            // An item not found has index -1 and stays put; with LockFirstRow the item at index 1
            // may not pass the first: in [A, B, C] MoveUp(B) does nothing and MoveUp(C) gives [A,
            // C, B].
            if (index > (LockFirstRow ? 1 : 0))
            {
                Rows.Move(index, index - 1);
            }
        }

        public void MoveDown(object item)
        {
            var index = Rows.IndexOf(item);
            // The last item, an item not found, and with LockFirstRow the first item all stay
            // where they are.
            if (index >= 0 && index < Rows.Count - 1 && !(LockFirstRow && index == 0))
            {
                Rows.Move(index, index + 1);
            }
        }

        private void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of change rebuilds the whole list in the order of Rows; layout is
            // suspended so the rows are placed once.
            SuspendLayout();
            var existing = Controls.OfType<RowPanel>().ToDictionary(r => r.Item);
            // Clear only detaches the rows; panels of items still in Rows are added back below
            // with their content and handler.
            Controls.Clear();
            foreach (var item in Rows)
            {
                if (!existing.TryGetValue(item, out var row))
                {
                    var args = new CreateRowEventArgs(item);
                    CreateRow?.Invoke(this, args);
                    row = new RowPanel(item, args.Control ?? new Label { Text = item?.ToString(), Dock = DockStyle.Fill });
                    // Hooked only when the panel is created, so a reused row is not subscribed
                    // twice.
                    row.Selected += (s, a) => SelectedItem = ((RowPanel)s).Item;
                }
                // Whatever is left in existing after the loop belongs to items gone from Rows.
                existing.Remove(item);
                // Top-down flow does not stretch children, so each row is sized to RowWidth here
                // and again on every resize.
                row.Width = RowWidth;
                Controls.Add(row);
            }
            foreach (var removed in existing.Values)
            {
                removed.Dispose();
            }
            ResumeLayout(true);
            // Goes through the setter, so removing the selected item raises SelectionChanged.
            if (selectedItem != null && !Rows.Contains(selectedItem))
            {
                SelectedItem = null;
            }
            // New rows start uncolored and need the highlight too.
            Highlight();
        }

        /// <summary>
        /// Client width less the horizontal padding, a visible vertical scroll bar and 2 pixels,
        /// but at least 50: width 300, no padding and a 17-pixel bar give 300 - 0 - 17 - 2 = 281.
        /// </summary>
        private int RowWidth => Math.Max(50, ClientSize.Width - Padding.Horizontal - (VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0) - 2);

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            foreach (Control row in Controls)
            {
                row.Width = RowWidth;
            }
        }

        private void Highlight()
        {
            foreach (var row in Controls.OfType<RowPanel>())
            {
                row.BackColor = Equals(row.Item, selectedItem) ? SelectedColor : BackColor;
            }
        }

        public class CreateRowEventArgs : EventArgs
        {
            public CreateRowEventArgs(object item)
            {
                Item = item;
            }

            public object Item { get; }

            /// <summary>The control that shows the item.</summary>
            public Control Control { get; set; }
        }

        private class RowPanel : Panel
        {
            public RowPanel(object item, Control content)
            {
                Item = item;
                // The 1-pixel bottom margin leaves a line between rows.
                Margin = new Padding(0, 0, 0, 1);
                Padding = new Padding(2);
                // Height is taken from the content before it is docked, plus 2 pixels of padding
                // above and below: content 20 high gives a 24-pixel row.
                Height = content.Height + Padding.Vertical;
                content.Dock = DockStyle.Fill;
                Controls.Add(content);
                HookClicks(content);
            }

            public object Item { get; }

            public event EventHandler Selected;

            /// <summary>
            /// Hooks the control and, recursively, the children it has at construction.
            /// </summary>
            private void HookClicks(Control control)
            {
                // Any click or focus inside the row selects it.
                control.MouseDown += (s, e) => Selected?.Invoke(this, EventArgs.Empty);
                // Enter also selects the row when focus reaches it by keyboard.
                control.Enter += (s, e) => Selected?.Invoke(this, EventArgs.Empty);
                foreach (Control child in control.Controls)
                {
                    HookClicks(child);
                }
            }

            /// <summary>
            /// Clicks on the panel's own padding select the row as well.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                Selected?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
