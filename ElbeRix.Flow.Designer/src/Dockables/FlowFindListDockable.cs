/*
 * Provides a dockable "Find" panel: the user types a term, chooses which kinds of match to include
 * (Assign, Usage, Other), and sees the matching workflow items in a sortable two-column list.
 * Pressing Return in the text box, clicking the arrow button and toggling any checkbox all call
 * DoSearch, which builds a SearchCondition from the controls and asks Editor for results;
 * SearchForTerm lets other code fill those controls and start a search the same way. The
 * SearchResult setter builds the rows, each with an icon that matches its item's image, or shows a
 * single centered notice row when a non-empty term finds nothing. _noResultFound keeps the resize
 * handler's column layout in step with that notice. Double-clicking a row raises ResultDoubleClick
 * with the row's canvas item, and closing the panel is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls;
using WeifenLuo.WinFormsUI.Docking;
using Bitmap = System.Drawing.Bitmap;
using Font = System.Drawing.Font;
using ElbeRix.Framework.Search;
using ElbeRix.Flow.Designer.Canvas.Items;

namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>
    /// Lists the search results.
    /// </summary>
    internal class FlowFindListDockable : FlowDockContent
    {
        /// <summary>
        /// Raised when a search result is double clicked.
        /// </summary>
        public event EventHandler<CanvasItem> ResultDoubleClick;

        private readonly ListViewItemSorter _sorter;
        private WorkflowSearchResult[] _searchResult;
        private Label _searchLabel;
        /// <summary>
        /// Mirrors the list's SmallImageList starting at index 1 (index 0 is a blank bitmap), so an
        /// image's index in the list is its position here plus one.
        /// </summary>
        private readonly List<Image> _images = new List<Image>();
        private CueTextBox _searchTextBox;
        private Button _searchButton;
        private ListView _listView;
        private Controls.WorkflowModel.WorkflowModelControl _editor;
        private TableLayoutPanel _tableLayoutPanel1;
        private CheckBox _otherCheckBox;
        private CheckBox _assignmentsCheckBox;
        private FlowLayoutPanel _flowLayoutPanel1;
        private CheckBox _usageCheckBox;
        private FlowHelpProvider _flowHelpProvider;
        /// <summary>
        /// True while the list holds only the "no results" notice row; the resize handler reads it
        /// to keep that layout.
        /// </summary>
        private bool _noResultFound;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowFindListDockable"/> class.
        /// </summary>
        public FlowFindListDockable()
        {
            InitializeComponent();

            _sorter = new ListViewItemSorter();
            _listView.ListViewItemSorter = _sorter;

            _searchButton.Text = "➔";

            _listView.SmallImageList = new ImageList();
            // Slot 0 is a blank 1×1 image, used by rows whose item is not an ImageItem or whose
            // image name is not found.
            _listView.SmallImageList.Images.Add(new Bitmap(1, 1));
            // Union drops duplicate names, so each image is added once; the three extra names come
            // after the default item images unless one of them is already among those.
            foreach (var i in FlowElementsDockable.DefaultItems.Select(e => e.ImageName).Union(
                        new[] { "machine-read-light", "machine-read-dark", "start" }))
            {
                var img = ImageManager.GetImageBySize(i, 16);
                // The name is kept in Tag so the SearchResult setter can match an ImageItem's
                // image name against it.
                img.Tag = i;
                _listView.SmallImageList.Images.Add(img);
                _images.Add(img);
            }

            _listView.Columns.Add("Text");
            _listView.Columns.Add("Item");
            _listView.MouseDoubleClick += ListViewMouseDoubleClick;

            _listView.Resize += (a, b) =>
            {
                // While the notice is shown, the first column stays hidden and the second column
                // takes the full width, even after a resize.
                if (_noResultFound)
                {
                    _listView.Columns[0].Width = 0;
                    _listView.Columns[1].Width = _listView.ClientSize.Width;
                }
                else
                {
                    _listView.Columns[0].Width = (int)Math.Floor(_listView.ClientSize.Width / 2.0);
                    _listView.Columns[1].Width = (int)Math.Ceiling(_listView.ClientSize.Width / 2.0);
                }
            };

            // Moving focus to the panel passes it on to the search box and selects the old term,
            // so typing replaces it.
            this.GotFocus += (a, b) =>
            {
                _searchTextBox.Focus();
                _searchTextBox.SelectAll();
            };

        }

        private void ListViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_listView.SelectedItems.Count <= 0)
                return;

            // Tag holds the CanvasItem set by the SearchResult setter; the notice row has no Tag,
            // so double-clicking it raises the event with null.
            OnResultDoubleClick(this, _listView.SelectedItems[0].Tag as CanvasItem);
        }

        /// <summary>
        /// The current editor.
        /// </summary>
        public Controls.WorkflowModel.WorkflowModelControl Editor
        {
            get { return _editor; }
            set
            {
                // The search box and button are usable only while an editor is set.
                _searchTextBox.Enabled = _searchButton.Enabled = value != null;
                _editor = value;

                // Each checkbox that was unchecked raises CheckedChanged when it is checked again,
                // which runs DoSearch; the text is already empty at that point, so DoSearch passes
                // an empty sequence, and the setter then returns early because Editor is null.
                if (value == null)
                {
                    _searchTextBox.Text = string.Empty;

                    _assignmentsCheckBox.Checked = true;
                    _usageCheckBox.Checked = true;
                    _otherCheckBox.Checked = true;
                }
            }
        }

        protected void OnResultDoubleClick(object sender, CanvasItem item)
        {
            // Copying the delegate to a local first means that an unsubscribe between the null
            // check and the call cannot turn the call into a null invocation.
            var handler = ResultDoubleClick;
            if (handler != null)
            {
                handler(sender, item);
            }
        }

        /// <summary>
        /// Gets or sets the search result.
        /// </summary>
        public IEnumerable<WorkflowSearchResult> SearchResult
        {
            get { return _searchResult; }
            set
            {
                // Header style, alignment and the flag are reset on every call, which undoes any
                // earlier notice state before the new rows are built.
                _listView.HeaderStyle = ColumnHeaderStyle.Clickable;
                _listView.Columns[1].TextAlign = HorizontalAlignment.Left;
                _noResultFound = false;

                if (value == null)
                {
                    // A null value (for example from DoSearch when Editor is null) empties the
                    // list and stores an empty array.
                    _searchResult = Array.Empty<WorkflowSearchResult>();
                    _listView.Items.Clear();
                    return;
                }
                else if (Editor == null)
                {
                    // Without an editor the method returns before clearing, so the rows already
                    // shown stay in place.
                    return;
                }
                _listView.Items.Clear();

                _searchResult = value.ToArray();
                try
                {
                    // BeginUpdate stops repainting while the rows are added; the finally block
                    // makes sure EndUpdate runs even if building a row throws.
                    _listView.BeginUpdate();

                    foreach (var sr in _searchResult)
                    {
                        var image = 0;
                        var imageItem = sr.Item as ImageItem;
                        if (imageItem != null)
                            image = 1 + _images.FindIndex(i => imageItem.Image.Name.Equals(i.Tag));

                        var itmText = Editor.GetItemText(sr.Item);
                        // An arrow is labelled by the text of its SinkItem instead of its own
                        // text.
                        if (sr.Item is ArrowItem arrowItem)
                            itmText = $"Arrow from \"{Editor.GetItemText(arrowItem.SinkItem)}\"";

                        // The first cell shows the matched text, and Tag stores the matched item
                        // itself rather than the search result.
                        var item = new ListViewItem(new[] { sr.SearchMatch.TextMatch, itmText }, image) { Tag = sr.Item };
                        _listView.Items.Add(item);
                    }

                    if (_listView.Items.Count > 0)
                    {
                        _listView.Columns[0].Width = (int)Math.Floor(_listView.ClientSize.Width / 2.0);
                        _listView.Columns[1].Width = (int)Math.Ceiling(_listView.ClientSize.Width / 2.0);
                    }
                    else
                    {
                        // The notice is shown only when the box holds text; if the box is empty,
                        // the list simply stays empty and keeps the half-and-half layout.
                        if (!string.IsNullOrEmpty(_searchTextBox.Text))
                        {
                            _listView.HeaderStyle = ColumnHeaderStyle.None;

                            _listView.Columns[0].Width = 0;
                            _listView.Columns[1].Width = _listView.ClientSize.Width;

                            // The notice is a row with an empty first cell and no Tag, placed in
                            // the second column, which is the only one visible at that point.
                            _listView.Items.Add(new ListViewItem(new[] { "", "\nNo search results for \"" + _searchTextBox.Text + "\"" }));
                            _listView.Columns[1].TextAlign = HorizontalAlignment.Center;
                            _noResultFound = true;
                        }
                        else
                        {
                            _listView.Columns[0].Width = (int)Math.Floor(_listView.ClientSize.Width / 2.0);
                            _listView.Columns[1].Width = (int)Math.Ceiling(_listView.ClientSize.Width / 2.0);
                            _noResultFound = false;
                        }
                    }
                }
                finally
                {
                    // Sorting is applied with the sorter's current column and order on every call,
                    // including after the notice row is added.
                    _listView.Sort();
                    _listView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Initializes the content of the DockContent.
        /// </summary>
        private void InitializeComponent()
        {
            this._listView = new System.Windows.Forms.ListView();
            this._searchButton = new System.Windows.Forms.Button();
            this._searchTextBox = new ElbeRix.Controls.TextBoxControls.CueTextBox();
            this._searchLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._usageCheckBox = new System.Windows.Forms.CheckBox();
            this._otherCheckBox = new System.Windows.Forms.CheckBox();
            this._assignmentsCheckBox = new System.Windows.Forms.CheckBox();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._flowHelpProvider = new ElbeRix.Flow.Designer.Controls.FlowHelpProvider();
            this._tableLayoutPanel1.SuspendLayout();
            this._flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _listView
            // 
            this._listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._listView.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._listView.FullRowSelect = true;
            this._listView.Location = new System.Drawing.Point(0, 38);
            this._listView.MultiSelect = false;
            this._listView.Name = "_listView";
            this._listView.Size = new System.Drawing.Size(497, 223);
            this._listView.TabIndex = 3;
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            // 
            // _searchButton
            // 
            this._searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._searchButton.Enabled = false;
            this._searchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._searchButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._searchButton.Location = new System.Drawing.Point(243, 4);
            this._searchButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._searchButton.Name = "_searchButton";
            this._searchButton.Size = new System.Drawing.Size(20, 22);
            this._searchButton.TabIndex = 2;
            this._searchButton.UseVisualStyleBackColor = true;
            this._searchButton.Click += new System.EventHandler(this.invokeSearchEventHandler);
            // 
            // _searchTextBox
            // 
            this._searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._searchTextBox.Cue = "Search...";
            this._searchTextBox.Enabled = false;
            this._searchTextBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._searchTextBox.Location = new System.Drawing.Point(53, 3);
            this._searchTextBox.Name = "_searchTextBox";
            this._searchTextBox.Size = new System.Drawing.Size(184, 25);
            this._searchTextBox.TabIndex = 1;
            this._searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchTextBox_KeyDown);
            // 
            // _searchLabel
            // 
            this._searchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._searchLabel.AutoSize = true;
            this._searchLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._searchLabel.Location = new System.Drawing.Point(3, 8);
            this._searchLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this._searchLabel.Name = "_searchLabel";
            this._searchLabel.Size = new System.Drawing.Size(44, 13);
            this._searchLabel.TabIndex = 0;
            this._searchLabel.Text = "Search:";
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel1.ColumnCount = 4;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Controls.Add(this._usageCheckBox, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._otherCheckBox, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._assignmentsCheckBox, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._flowLayoutPanel1, 3, 0);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 1;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(497, 35);
            this._tableLayoutPanel1.TabIndex = 4;
            // 
            // _usageCheckBox
            // 
            this._usageCheckBox.AutoSize = true;
            this._usageCheckBox.Checked = true;
            this._usageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._usageCheckBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._usageCheckBox.Location = new System.Drawing.Point(72, 10);
            this._usageCheckBox.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this._usageCheckBox.Name = "_usageCheckBox";
            this._usageCheckBox.Size = new System.Drawing.Size(58, 17);
            this._usageCheckBox.TabIndex = 3;
            this._usageCheckBox.Text = "Usage";
            this._usageCheckBox.UseVisualStyleBackColor = true;
            this._usageCheckBox.CheckedChanged += new System.EventHandler(this.invokeSearchEventHandler);
            // 
            // _otherCheckBox
            // 
            this._otherCheckBox.AutoSize = true;
            this._otherCheckBox.Checked = true;
            this._otherCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._otherCheckBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._otherCheckBox.Location = new System.Drawing.Point(136, 10);
            this._otherCheckBox.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this._otherCheckBox.Name = "_otherCheckBox";
            this._otherCheckBox.Size = new System.Drawing.Size(56, 17);
            this._otherCheckBox.TabIndex = 1;
            this._otherCheckBox.Text = "Other";
            this._otherCheckBox.UseVisualStyleBackColor = true;
            this._otherCheckBox.CheckedChanged += new System.EventHandler(this.invokeSearchEventHandler);
            // 
            // _assignmentsCheckBox
            // 
            this._assignmentsCheckBox.AutoSize = true;
            this._assignmentsCheckBox.Checked = true;
            this._assignmentsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._assignmentsCheckBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._assignmentsCheckBox.Location = new System.Drawing.Point(3, 10);
            this._assignmentsCheckBox.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this._assignmentsCheckBox.Name = "_assignmentsCheckBox";
            this._assignmentsCheckBox.Size = new System.Drawing.Size(63, 17);
            this._assignmentsCheckBox.TabIndex = 0;
            this._assignmentsCheckBox.Text = "Assign";
            this._assignmentsCheckBox.UseVisualStyleBackColor = true;
            this._assignmentsCheckBox.CheckedChanged += new System.EventHandler(this.invokeSearchEventHandler);
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel1.AutoSize = true;
            this._flowLayoutPanel1.Controls.Add(this._searchButton);
            this._flowLayoutPanel1.Controls.Add(this._searchTextBox);
            this._flowLayoutPanel1.Controls.Add(this._searchLabel);
            this._flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel1.Location = new System.Drawing.Point(228, 3);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(266, 29);
            this._flowLayoutPanel1.TabIndex = 2;
            // 
            // FlowFindListDockable
            // 
            this.ClientSize = new System.Drawing.Size(497, 261);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
            this.Controls.Add(this._tableLayoutPanel1);
            this.Controls.Add(this._listView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._flowHelpProvider.SetHelpKeyword(this, "flow-studio/applications/find");
            this.Name = "FlowFindListDockable";
            this._flowHelpProvider.SetShowHelp(this, true);
            this.ShowIcon = false;
            this.Text = "Find";
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Searches for a specified term in the flow.
        /// </summary>
        /// <param name="searchTerm">The term.</param>
        public void SearchForTerm(SearchCondition searchTerm)
        {
            // Setting a checkbox to a new value raises CheckedChanged, and so DoSearch, right
            // away; the explicit DoSearch at the end runs the search even when none of the values
            // changed.
            _searchTextBox.Text = searchTerm.SearchTerm;

            _assignmentsCheckBox.Checked = searchTerm.Assignments;
            _usageCheckBox.Checked = searchTerm.Usage;
            _otherCheckBox.Checked = searchTerm.Other;

            DoSearch();
        }

        private void DoSearch()
        {
            var searchTerm = _searchTextBox.Text;

            var searchCondition = new SearchCondition(searchTerm, _assignmentsCheckBox.Checked, _usageCheckBox.Checked, _otherCheckBox.Checked);
            // A blank or whitespace-only term gives an empty result without asking the editor;
            // with no editor, the ?. yields null, which the setter treats as a request to clear
            // the list.
            SearchResult = string.IsNullOrWhiteSpace(searchTerm) ? Enumerable.Empty<WorkflowSearchResult>() : Editor?.GetSearchResult(searchCondition);
        }

        private void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; SuppressKeyPress keeps that key press from being passed
            // on to the text box.
            if (e.KeyCode != Keys.Return) 
                return;
            DoSearch();
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            /*  Check the sort order of the column being clicked. */

            if (e.Column == _sorter.SortColumn)
            {
                /* Calculate the new sorting order. */

                _sorter.Order = _sorter.Order == SortOrder.Ascending
                                ? SortOrder.Descending
                                : SortOrder.Ascending;
            }
            else
            {
                /* Set the column number that is to be sorted; default to ascending. */

                _sorter.SortColumn = e.Column;
                _sorter.Order = SortOrder.Ascending;
            }

            /* Perform the sort with these new sort options. */

            _listView.Sort();
        }

        /// <summary>
        /// Shared by the search button's Click event and the CheckedChanged event of all three
        /// checkboxes.
        /// </summary>
        private void invokeSearchEventHandler(object sender, EventArgs e)
        {
            DoSearch();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancels destroying the dockable
            e.Cancel = true;
        }
    }
}
