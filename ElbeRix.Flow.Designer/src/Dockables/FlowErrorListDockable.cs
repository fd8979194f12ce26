/*
 * Shows a dockable "Problems" panel that lists workflow problems in a sortable two-column list
 * view, with an icon that tells errors from warnings. A caller sets Editor first and then
 * Problems, whose setter builds one row per problem, uses the editor to name the affected item,
 * and stores the problem in the row's Tag. Double-clicking a row raises ErrorDoubleClick with that
 * problem, and HintItem tints the rows that refer to a given canvas item. Closing the panel is
 * cancelled, so the same instance can be shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls;
using WeifenLuo.WinFormsUI.Docking;

namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>
    /// Lists the errors.
    /// </summary>
    internal class FlowErrorListDockable : FlowDockContent
    {
        /// <summary>
        /// Holds the array last accepted by the Problems setter; it is null until that setter
        /// stores something, and the getter returns it as is.
        /// </summary>
        private WorkflowProblem[] problems;


        private readonly ListView listView;

        static FlowErrorListDockable()
        {
            // Loaded once for all instances, before any constructor runs; the constructor relies
            // on this because it reads ErrorIcon.Size.
            ErrorIcon = ImageManager.GetImage("Images.Icons", "error.png");
            WarningIcon = ImageManager.GetImage("Images.Icons", "warning.png");
        }

        private static Image ErrorIcon { get; set; }
        private static Image WarningIcon { get; set; }
        private FlowHelpProvider flowHelpProvider1;
        private readonly ListViewItemSorter sorter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowErrorListDockable"/> class.
        /// </summary>
        public FlowErrorListDockable()
        {
            InitializeComponent();
            listView = new ListView
            {
                Dock = DockStyle.Fill
            };

            // The sorter object stays attached to the list; listView_ColumnClick only changes its
            // column and order and then asks the list to sort again.
            sorter = new ListViewItemSorter();
            listView.ListViewItemSorter = sorter;
            listView.ColumnClick += listView_ColumnClick;

            Controls.Add(listView);

            listView.Font = new Font("Segoe UI", 8.25f);
            listView.SmallImageList = new ImageList();
            // The image list's size comes from the error icon, so both icons are drawn at that
            // size.
            listView.SmallImageList.ImageSize = ErrorIcon.Size;
            listView.View = View.Details; 
            // The order in which the icons are added sets their indexes: 0 is the error icon and 1
            // the warning icon, which matches the index the Problems setter picks from IsBlocker.
            listView.SmallImageList.Images.Add(ErrorIcon);
            listView.SmallImageList.Images.Add(WarningIcon);
            listView.FullRowSelect = true;
            listView.Columns.Add("Description");
            listView.Columns.Add("Item");
            listView.AllowColumnReorder = false;
            listView.MouseDoubleClick += ListViewMouseDoubleClick;

            listView.Resize += (a, b) =>
                                   {
                                       // Floor for the first column and Ceiling for the second
                                       // make the two widths add up to the full width, for example
                                       // 285 gives 142 and 143.
                                       listView.Columns[0].Width = (int)Math.Floor(listView.ClientSize.Width / 2.0);
                                       listView.Columns[1].Width = (int)Math.Ceiling(listView.ClientSize.Width / 2.0);
                                   };
        }



        private void ListViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView.SelectedItems.Count <= 0)
                return;

            // Only the first selected row is reported; its Tag is the WorkflowProblem stored by
            // the Problems setter.
            OnErrorDoubleClick(this, new ErrorListViewDoubleClickEventArgs { Problem = listView.SelectedItems[0].Tag as WorkflowProblem });
        }

        /// <summary>
        /// The current editor.
        /// </summary>
        public Controls.WorkflowModel.WorkflowModelControl Editor { get; set; }

        /// <summary>
        /// Gets fired when the user double clicks on an issue.
        /// </summary>
        public event EventHandler<ErrorListViewDoubleClickEventArgs> ErrorDoubleClick;

        protected void OnErrorDoubleClick(object sender, ErrorListViewDoubleClickEventArgs args)
        {
            // Copying the delegate to a local first means that an unsubscribe between the null
            // check and the call cannot turn the call into a null invocation.
            var handler = ErrorDoubleClick;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Specifies the item for which additional information is available, so it can be highlighted on the screen.
        /// </summary>
        /// <param name="item">Item to be highlighted.</param>
        public void HintItem(ElbeRix.Flow.Designer.Canvas.Items.BoundedItem item)
        {
            foreach (var i in listView.Items.Cast<ListViewItem>())
            {
                var wp = (WorkflowProblem) i.Tag;
                // Every row is recoloured on each call, so a row tinted earlier is reset to white;
                // passing null tints the problems whose ImageItemOrNull is null.
                i.BackColor = wp.ImageItemOrNull == item ? Color.Wheat : Color.White;
            }
        }

        /// <summary>
        /// Gets or sets the problems.
        /// </summary>
        /// <value>
        /// The problems.
        /// </value>
        public IEnumerable<WorkflowProblem> Problems
        {
            get
            {
                return problems;
            }
            set
            {
                // The rows are cleared before any check, so a null value or a missing editor still
                // leaves the list empty.
                listView.Items.Clear();

                if (value == null)
                {
                    // A null value is stored as an empty array, so the getter then returns an
                    // empty sequence instead of null.
                    problems =  Array.Empty<WorkflowProblem>();
                    return;
                }
                else if (Editor == null)
                {
                    // Without an editor no item names can be looked up, so the list stays empty
                    // while problems keeps its earlier value.
                    return;
                }

                // The sequence is copied to an array, so it is enumerated only once and the getter
                // returns the same rows that were shown.
                problems = value.ToArray();

                foreach (var p in problems)
                {
                    var itmText = Editor.GetItemText(p.ImageItemOrNull);
                    // A problem that has a search condition shows a prompt in the Item column
                    // instead of the item's name.
                    if (p.SearchCondition != null)
                        itmText = "(Click to Search)";

                    // Blocking problems get image 0 (error) and all others image 1 (warning); Tag
                    // keeps the problem for the double-click handler and HintItem.
                    var item = new ListViewItem(new[] {p.Text, itmText }, p.IsBlocker ? 0 : 1) {Tag = p};
                    listView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Initializes the content of the DockContent.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowHelpProvider1 = new ElbeRix.Flow.Designer.Controls.FlowHelpProvider();
            this.SuspendLayout();
            // 
            // FlowErrorListDockable
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flowHelpProvider1.SetHelpKeyword(this, "flow-studio/applications/problems");
            this.Name = "FlowErrorListDockable";
            this.flowHelpProvider1.SetShowHelp(this, true);
            this.ShowIcon = false;
            this.Text = "Problems";
            this.ResumeLayout(false);

        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            /*  Check the sort order of the column being clicked. */

            if (e.Column == sorter.SortColumn)
            {
                /* Calculate the new sorting order. */

                sorter.Order = sorter.Order == SortOrder.Ascending
                                ? SortOrder.Descending
                                : SortOrder.Ascending;
            }
            else
            {
                /* Set the column number that is to be sorted; default to ascending. */

                sorter.SortColumn = e.Column;
                sorter.Order = SortOrder.Ascending;
            }

            /* Perform the sort with these new sort options. */

            listView.Sort();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancels destroying the dockable
            e.Cancel = true;
        }

        /// <summary>
        /// Event data that carries the problem of the row that was double-clicked, taken from that
        /// row's Tag.
        /// </summary>
        public class ErrorListViewDoubleClickEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the problem.
            /// </summary>
            /// <value>
            /// The problem.
            /// </value>
            public WorkflowProblem Problem { get; set; }
        }

    }
}
