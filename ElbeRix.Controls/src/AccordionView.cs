/*
 * Shows a vertical stack of collapsible AccordionViewItem sections inside containerPanel, and the
 * view scrolls when that panel is taller than the view. Each item's place comes from its Top
 * coordinate, not from its index in the collection. Add puts a new item at the running bottom held
 * in _itemsHeight. Neighbours are found by matching one item's bottom edge to another's top.
 * containerPanel.Height is taken as the total stack height: ControlAdded and item_Resize set it,
 * and CalculateItemHeight copies it into _itemsHeight for the next Add and for the move handlers.
 * Moving, resizing and clicking an item come back to this view through the handlers that Add wires
 * up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    public class AccordionView : UserControl
    {
        /// <summary>
        /// Backing field for Rearrangable; its setter also recomputes every item's arrow flags.
        /// </summary>
        private bool _rearrangable;
        /// <summary>
        /// Cached copy of containerPanel.Height. Add reads it as the Top for the next item, and the
        /// move handlers read it to tell whether an item is now last.
        /// </summary>
        private int _itemsHeight;
        private IContainer components;
        private Panel containerPanel;

        public AccordionView()
            : base()
        {
            InitializeComponent();
            Rearrangable = false;
            // Becomes the default header font for items added later; each item copies it only
            // once, when it is created.
            HeaderFont = this.Font;
        }

        public event EventHandler SelectedItemChanged;

        public bool ShowSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the hosted content control of the clicked item, not the AccordionViewItem wrapper.
        /// </summary>
        public Control SelectedItem
        {
            get;
            private set;
        }

        public void Add(string text, Control control)
        {
            // The header settings are copied from the view at this moment, so changing the view's
            // Header* properties later leaves existing items unchanged. CanMoveUp and CanMoveDown
            // are set here but recomputed by SetItemRearrangable below.
            AccordionViewItem viewItem = new AccordionViewItem(text, control)
            {
                CanMoveUp = containerPanel.Controls.Count > 0,
                CanMoveDown = false,
                HeaderFont = this.HeaderFont,
                HeaderGradientStartColor = this.HeaderGradientStartColor,
                HeaderGradientEndColor = this.HeaderGradientEndColor,
                HeaderGradientAngle = this.HeaderGradientAngle,
                HeaderForeColor = this.HeaderForeColor,
                HeaderPadding = this.HeaderPadding,
                HeaderBorderColor = this.HeaderBorderColor,
                HeaderBorderSides = this.HeaderBorderSides,
                Left = 0,
                Top = this._itemsHeight,
                Width = containerPanel.Width,
                Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
            };
            viewItem.MoveUp += this.item_MoveUp;
            viewItem.MoveDown += this.item_MoveDown;
            viewItem.Resize += this.item_Resize;
            // SelectedItemChanged is raised only when the click picks a different control than the
            // current selection.
            viewItem.MouseDown += (sender, args) =>
            {
                var changed = this.SelectedItem != viewItem.Control;
                this.SelectedItem = viewItem.Control;
                if (changed)
                {
                    this.SelectedItemChanged?.Invoke(this, EventArgs.Empty);
                }
            };

            // Looks for the current last item (bottom edge equal to the new Top) before adding.
            // Adding the new item gives that item something below it, so its down arrow must be
            // re-evaluated.
            var aboveItem = containerPanel.Controls.Cast<AccordionViewItem>().SingleOrDefault(c => c.Top + c.Height == viewItem.Top);
            // ControlAdded fires during this call and sets the panel height to the new item's
            // bottom. For example, with a first item of height 100 and a new item of height 60,
            // the panel goes from 100 to 160.
            containerPanel.Controls.Add(viewItem);
            if (aboveItem != null)
            {
                // Done after the add so the taller panel is used: the old last item's bottom of
                // 100 is now below 160, so it can move down when rearranging is on.
                this.SetItemRearrangable(aboveItem);
            }

            this.SetItemRearrangable(viewItem);

            // Refreshes the cached total so the next Add starts below this item.
            this.CalculateItemHeight();
            return;
        }

        private void CalculateItemHeight()
        {
            this._itemsHeight = this.GetItemsHeight();
        }

        public void SetItemText(Control control, string text)
        {
            // Climbs two levels: the hosted control sits in the item's controlPanel, and that
            // panel's parent is the item.
            control.Parent.Parent.Text = text;
        }

        /// <summary>
        /// The index follows the order items were added. Moving an item changes only its Top, so
        /// the index does not follow the on-screen order.
        /// </summary>
        public Control GetItem(int index)
        {
            return (containerPanel.Controls[index] as AccordionViewItem).Control;
        }

        public int Count
        {
            get
            {
                return containerPanel.Controls.Count;
            }
        }

        /// <summary>
        /// Up is allowed unless the item sits at Top 0. Down is allowed while the item's bottom is
        /// above the live panel height.
        /// </summary>
        private void SetItemRearrangable(AccordionViewItem item)
        {
            if (this.Rearrangable)
            {
                item.CanMoveUp = item.Top != 0;
                item.CanMoveDown = item.Top + item.Height < GetItemsHeight();
                return;
            }
            else
            {
                item.CanMoveDown = false;
                item.CanMoveUp = false;
            }
        }

        /// <summary>
        /// Restacks every item below the resized one, in Top order, directly under each other. For
        /// example, items at Top 0 (h100), 100 (h60) and 160 (h40): if the first collapses to 20,
        /// the others move to 20 and 80, and the panel becomes 120 tall. With nothing below, the
        /// panel ends at this item's bottom.
        /// </summary>
        private void item_Resize(object sender, EventArgs e)
        {
            AccordionViewItem item = sender as AccordionViewItem;
            var newTop = item.Top + item.Height;
            var belowItems = containerPanel.Controls.Cast<AccordionViewItem>().Where(c => c.Top > item.Top).OrderBy(a => a.Top);
            foreach (var belowItem in belowItems)
            {
                belowItem.Top = newTop;
                newTop = belowItem.Top + belowItem.Height;
            }

            containerPanel.Height = newTop;
            containerPanel.Width = this.ClientSize.Width;
            this.CalculateItemHeight();

            return;
        }

        private void item_MoveDown(object sender, EventArgs e)
        {
            //If we cant rearrange, we're done here
            if (!this.Rearrangable)
            {
                return;
            }

            AccordionViewItem item = sender as AccordionViewItem;
            // Single needs exactly one item whose Top equals this item's bottom. The two items
            // then swap places: the lower one takes this item's Top, and this item goes right
            // under it.
            AccordionViewItem otherItem = containerPanel.Controls.Cast<AccordionViewItem>().Single(c => c.Top == item.Top + item.Height);
            otherItem.Top = item.Top;
            item.Top = otherItem.Top + otherItem.Height;

            // Compared with the cached _itemsHeight. An item whose new bottom reaches the total is
            // last, so its down arrow goes away.
            item.CanMoveDown = !(item.Top + item.Height == this._itemsHeight);
            item.CanMoveUp = true;
            otherItem.CanMoveDown = true;
            otherItem.CanMoveUp = otherItem.Top != 0;
            return;
        }

        private void item_MoveUp(object sender, EventArgs e)
        {
            //If we cant rearrange, we're done here
            if (!this.Rearrangable)
            {
                return;
            }

            AccordionViewItem item = sender as AccordionViewItem;
            // Single needs exactly one item directly above. This item takes that item's Top, and
            // that item is pushed down by this item's height, so items of different heights swap
            // without gaps.
            AccordionViewItem otherItem = containerPanel.Controls.Cast<AccordionViewItem>().Single(c => c.Top + c.Height == item.Top);
            item.Top = otherItem.Top;
            otherItem.Top = item.Top + item.Height;
            item.CanMoveUp = item.Top != 0;
            item.CanMoveDown = true;
            otherItem.CanMoveUp = true;
            otherItem.CanMoveDown = !(otherItem.Top + otherItem.Height == this._itemsHeight);
            return;
        }


        /// <summary>
        /// Keeps the panel and every item as wide as the client area. Only items whose width
        /// differs are resized, and layout is held suspended while they change.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.SuspendLayout();
            containerPanel.SuspendLayout();
            containerPanel.Width = this.ClientSize.Width;

            int newWidth = this.ClientRectangle.Width;
            var itemsToResize = containerPanel.Controls.Cast<Control>().Where(c => c is AccordionViewItem && c.Width != newWidth).Cast<AccordionViewItem>();
            foreach (var itemToResize in itemsToResize)
            {
                itemToResize.Width = newWidth;
            }
            containerPanel.ResumeLayout();
            this.ResumeLayout();

            base.OnResize(e);
            return;
        }

        private int GetItemsHeight()
        {
            return containerPanel.Height;
        }

        public AccordionViewItem this[int index]
        {
            get
            {
                return containerPanel.Controls[index] as AccordionViewItem;
            }
        }

        /// <summary>
        /// Each Expand changes that item's Height, which raises its Resize and makes item_Resize
        /// restack the items below.
        /// </summary>
        public void ExpandAll()
        {
            this.SuspendLayout();
            foreach (var item in containerPanel.Controls.Cast<AccordionViewItem>())
            {
                item.Expand();
            }
            this.ResumeLayout();
        }

        public void CollapseAll()
        {
            this.SuspendLayout();
            foreach (var item in containerPanel.Controls.Cast<AccordionViewItem>())
            {
                item.Collapse();
            }
            this.ResumeLayout();
        }


        [Description("Specifies if the AccordionViewItems can be rearranged")]
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool Rearrangable
        {
            get
            {
                return this._rearrangable;
            }
            set
            {
                this._rearrangable = value;
                // Runs whenever the flag is set, so switching it on or off shows or hides the
                // arrows on items that already exist.
                foreach (var item in containerPanel.Controls.Cast<Control>().Where(c => c is AccordionViewItem).Cast<AccordionViewItem>())
                {
                    SetItemRearrangable(item);
                }
            }
        }

        [Description("The default font to use when adding new items to the list")]
        [Category("Appearance")]
        public Font HeaderFont
        {
            get;
            set;
        }

        [Category("Appearance")]
        public Color HeaderGradientStartColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        public Color HeaderGradientEndColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        public float HeaderGradientAngle
        {
            get;
            set;
        }

        [Category("Appearance")]
        public Color HeaderForeColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        public Padding HeaderPadding
        {
            get;
            set;
        }

        [Category("Appearance")]
        public Color HeaderBorderColor
        {
            get;
            set;
        }

        [Category("Appearance")]
        public GradientFillPanel.BorderSidesEnum HeaderBorderSides
        {
            get;
            set;
        }

        /// <summary>
        /// Handles the Resize event of the control containerPanel.
        /// </summary>
        private void containerPanel_Resize(object sender, EventArgs e)
        {
        }

        private void containerPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            // Assumes a newly added control sits at the bottom of the stack, which Add ensures by
            // placing it at _itemsHeight.
            containerPanel.Height = e.Control.Top + e.Control.Height;
        }

        /// <summary>
        /// Selection is cleared and SelectedItemChanged is raised every time, even when nothing was
        /// selected before.
        /// </summary>
        public void Clear()
        {
            this.SelectedItem = null;
            containerPanel.Controls.Clear();
            containerPanel.Height = 0;
            this.CalculateItemHeight();
            this.SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            containerPanel = new Panel();
            SuspendLayout();
            // 
            // containerPanel
            // 
            containerPanel.BackColor = Color.Transparent;
            containerPanel.Location = new Point(0, 0);
            containerPanel.Margin = new Padding(2, 2, 2, 2);
            containerPanel.Name = "containerPanel";
            containerPanel.Size = new Size(171, 124);
            containerPanel.TabIndex = 0;
            containerPanel.ControlAdded += containerPanel_ControlAdded;
            containerPanel.Resize += containerPanel_Resize;
            // 
            // AccordionView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = Color.Transparent;
            Controls.Add(containerPanel);
            Margin = new Padding(2, 2, 2, 2);
            Name = "AccordionView";
            Size = new Size(242, 222);
            ResumeLayout(false);
        }
        #endregion
    }
}
