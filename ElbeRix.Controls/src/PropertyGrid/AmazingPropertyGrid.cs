/*
 * Shows the items of an adapter as a top-down stack of rows: a bold header for each non-empty
 * category, then one row per item. Each item row holds its editor control, a name label and, for
 * an expandable sub adapter, a toggle, with the sub items indented below it. Every build tears
 * down all rows, unsubscribes from every watched adapter, and builds again from the adapter,
 * subscribing to the root and to each sub adapter it meets. A Changed event from any of them, a
 * toggle click, a new adapter or a new label width all lead to RebuildRows, which guards against
 * re-entry and repeats the build a bounded number of times. The editors map holds the editor of
 * each item the latest build shows, for UpdateEnablednessForItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// A property grid built from plain controls: the rows of PropertyGridAdapter grouped under
    /// their categories, each a name label and the editor control the row creates. Rows with a sub
    /// adapter get a +/- button and show the sub rows indented below them.
    /// </summary>
    public class AmazingPropertyGrid : FlowLayoutPanel
    {
        private const int RowHeight = 24;
        private const int Indent = 16;
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Filled in AddItem and cleared at the start of each build, so it holds only items whose
        /// editor is shown now.
        /// </summary>
        private readonly Dictionary<IPropertyGridItem, Control> editors = new Dictionary<IPropertyGridItem, Control>();
        /// <summary>
        /// Adapters whose Changed event is subscribed. The set stops an adapter met twice from
        /// being subscribed twice.
        /// </summary>
        private readonly HashSet<IAmazingPropertyGridAdapter> watched = new HashSet<IAmazingPropertyGridAdapter>();
        private IAmazingPropertyGridAdapter adapter;
        /// <summary>
        /// Set only by SetLabelColumnWidth and read through LabelColumnWidth, which raises it to
        /// MinLabelWidth.
        /// </summary>
        private int labelColumnWidth;
        private bool rebuilding;
        private bool rebuildAgain;

        public AmazingPropertyGrid()
        {
            // Top-down flow without wrapping puts each row below the previous one in a single
            // column, scrolling when the rows run past the bottom.
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            BackColor = Color.White;
            MinLabelWidth = 80;
        }

        [DefaultValue(80)]
        public int MinLabelWidth { get; set; }

        /// <summary>Orders the categories; null keeps the order in which the rows bring them.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComparer<string> CategoryComparer { get; set; } = StringComparer.CurrentCulture;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAmazingPropertyGridAdapter PropertyGridAdapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                RebuildRows();
            }
        }

        /// <summary>
        /// Example: with MinLabelWidth 80, SetLabelColumnWidth(60) gives 80 and a width of 120
        /// gives 120.
        /// </summary>
        public int LabelColumnWidth => Math.Max(MinLabelWidth, labelColumnWidth);

        public event EventHandler LabelColumnWidthChanged;

        public void SetLabelColumnWidth(int width)
        {
            labelColumnWidth = width;
            // Labels take their width only when they are built, so the rows are rebuilt before
            // listeners hear of the change.
            RebuildRows();
            LabelColumnWidthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Enables or disables the editor of a row shown now.</summary>
        public void UpdateEnablednessForItem(IPropertyGridItem item, bool enabled)
        {
            if (item == null)
            {
                return;
            }
            item.CanBeEnabled = enabled;
            if (editors.TryGetValue(item, out var control))
            {
                // A read-only item's editor stays disabled even when enabled is true. The stored
                // CanBeEnabled is applied again by AddItem on the next build.
                control.Enabled = enabled && !item.ReadOnly;
            }
        }

        public void RebuildRows()
        {
            // A change raised while the rows are built (an item creating its control) rebuilds once more afterwards.
            if (rebuilding)
            {
                rebuildAgain = true;
                return;
            }
            rebuilding = true;
            try
            {
                // Bounded, so rows that raise a change each time they are built cannot loop forever.
                var rounds = 0;
                // Trace: the first build runs with rounds at 0. If a change came during it,
                // ++rounds makes 1 and the loop repeats, then 2, and after the third build 3 stops
                // it, so one call builds at most three times.
                do
                {
                    rebuildAgain = false;
                    BuildRows();
                }
                while (rebuildAgain && ++rounds < 3);
            }
            finally
            {
                // The finally block clears the flag even if a build throws, so later changes are
                // not all treated as nested.
                rebuilding = false;
            }
        }

        private void BuildRows()
        {
            // Unsubscribing first means the build subscribes afresh only to adapters still
            // reachable from the root.
            foreach (var a in watched)
            {
                a.Changed -= AdapterChanged;
            }
            watched.Clear();
            editors.Clear();
            SuspendLayout();
            // Editors can be cached by their rows and shown again, so they are detached, not disposed.
            foreach (Control row in Controls.Cast<Control>().ToList())
            {
                foreach (Control c in row.Controls.Cast<Control>().ToList())
                {
                    row.Controls.Remove(c);
                }
                Controls.Remove(row);
                row.Dispose();
            }
            if (adapter != null)
            {
                Watch(adapter);
                var items = adapter.AllItems.ToList();
                // Null categories count as the empty one, which gets no header. With the default
                // culture comparer the empty string sorts first, so uncategorized items lead.
                var categories = items.Select(i => i.Category ?? string.Empty).Distinct().ToList();
                if (CategoryComparer != null)
                {
                    categories = categories.OrderBy(c => c, CategoryComparer).ToList();
                }
                foreach (var category in categories)
                {
                    if (category.Length > 0)
                    {
                        AddRow(new Label
                        {
                            Text = category,
                            Font = new Font("Segoe UI", 8.25f, FontStyle.Bold),
                            BackColor = Color.FromArgb(240, 240, 240),
                            TextAlign = ContentAlignment.MiddleLeft,
                            Height = RowHeight
                        });
                    }
                    // Within a category, items keep the adapter's order.
                    foreach (var item in items.Where(i => (i.Category ?? string.Empty) == category))
                    {
                        AddItem(item, 0);
                    }
                }
            }
            ResumeLayout(true);
        }

        private void Watch(IAmazingPropertyGridAdapter a)
        {
            if (watched.Add(a))
            {
                a.Changed += AdapterChanged;
            }
        }

        private void AdapterChanged(object sender, EventArgs e)
        {
            // A Changed event raised on another thread is posted to the UI thread. Without a
            // handle there is nothing to invoke on, so the rebuild runs on the calling thread.
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new Action(RebuildRows));
                return;
            }
            RebuildRows();
        }

        private void AddItem(IPropertyGridItem item, int level)
        {
            var sub = item.SubAdapter;
            // CreateControl may return null, which gives a name-only row whose label fills it.
            var control = item.CreateControl();
            var row = new PropertyGridRowControl(item, control) { Height = RowHeight, Margin = new Padding(0, 0, 0, 1), BackColor = Color.White };
            if (control != null)
            {
                editors[item] = control;
                if (!item.CanBeEnabled)
                {
                    control.Enabled = false;
                }
                control.Dock = DockStyle.Fill;
                // A taller editor makes its row taller than 24 pixels; a shorter one still gets
                // 24.
                row.Height = Math.Max(RowHeight, control.Height);
                // Docking is laid out from the last-added control back. The toggle, added last,
                // docks left first, then the label, and the editor, added first, fills what is
                // left.
                row.Controls.Add(control);
            }
            // A full-width editor takes the whole row without a label, but the label is still
            // shown when that item has no editor. The label's left padding indents by 16 pixels
            // per level, so an item two levels down starts 32 pixels in. Its text turns red when
            // the item is invalid.
            if (item.ShowName && !(item.FullWidth && control != null))
            {
                // The image sits left of the name; the name is moved right of it by leading blanks.
                var label = new Label
                {
                    Text = (item.Image != null ? "     " : string.Empty) + item.Name,
                    Image = item.Image,
                    ImageAlign = ContentAlignment.MiddleLeft,
                    TextAlign = ContentAlignment.MiddleLeft,
                    AutoEllipsis = true,
                    Font = new Font("Segoe UI", 8.25f),
                    ForeColor = item.IsValid ? SystemColors.ControlText : Color.Red,
                    Padding = new Padding(level * Indent, 0, 0, 0),
                    Dock = control == null ? DockStyle.Fill : DockStyle.Left,
                    Width = LabelColumnWidth
                };
                if (!string.IsNullOrEmpty(item.ToolTipText))
                {
                    toolTip.SetToolTip(label, item.ToolTipText);
                }
                row.Controls.Add(label);
            }
            if (sub != null)
            {
                // Every sub adapter is watched, expanded or not, so its Changed event rebuilds the
                // grid.
                Watch(sub);
                if (sub.CanExpand)
                {
                    var toggle = new Button
                    {
                        Text = sub.IsExpanded ? "-" : "+",
                        FlatStyle = FlatStyle.Flat,
                        Width = 20,
                        Dock = DockStyle.Left,
                        TabStop = false
                    };
                    toggle.FlatAppearance.BorderSize = 0;
                    toggle.Click += (s, e) =>
                    {
                        // The whole grid is rebuilt after the flip, so the sub rows appear or
                        // disappear and the button text follows IsExpanded.
                        sub.IsExpanded = !sub.IsExpanded;
                        RebuildRows();
                    };
                    row.Controls.Add(toggle);
                }
            }
            // A row with nothing in it (no editor, no name label and no toggle) is not shown and
            // is disposed.
            if (row.Controls.Count > 0)
            {
                AddRow(row);
            }
            else
            {
                row.Dispose();
            }
            // Sub items go below the parent's row, one level deeper, even when the parent row
            // itself was dropped.
            if (sub != null && sub.CanExpand && sub.IsExpanded)
            {
                foreach (var child in sub.AllItems.ToList())
                {
                    AddItem(child, level + 1);
                }
            }
        }

        private void AddRow(Control row)
        {
            row.Width = RowWidth;
            Controls.Add(row);
        }

        /// <summary>
        /// Example: a client width of 300 with padding 3 on each side gives 300 - 6 - 2 = 292. The
        /// width never drops below 50.
        /// </summary>
        private int RowWidth => Math.Max(50, ClientSize.Width - Padding.Horizontal - 2);

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            // Rows do not dock in the flow panel, so each one is resized here to stay as wide as
            // the panel.
            foreach (Control row in Controls)
            {
                row.Width = RowWidth;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is not a child control, so the grid disposes it here.
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>One row of an AmazingPropertyGrid: the row's name label and its editor control.</summary>
    public class PropertyGridRowControl : Panel
    {
        /// <summary>
        /// Keeps the item and its editor with the row, so code holding a row can reach both.
        /// </summary>
        public PropertyGridRowControl(IPropertyGridItem item, Control editorControl)
        {
            Item = item;
            EditorControl = editorControl;
        }

        public IPropertyGridItem Item { get; }

        /// <summary>The editor the row's item created (null for a row with only a name).</summary>
        public Control EditorControl { get; }
    }
}
