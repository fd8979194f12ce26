/*
 * One accordion section: a GradientFillPanel header docked at the top above a controlPanel docked
 * at the bottom that holds a single content control. The header has a collapse toggle, a caption,
 * and up and down arrows. The item's own Height is the header height plus the content height, or
 * only the header height while Collapsed; SetHeight restores this whenever either panel resizes.
 * ResizeHeader lays out the header from the measured caption text and HeaderPadding, and it runs
 * again whenever the text, font, padding or arrow visibility changes. The arrows only raise MoveUp
 * or MoveDown with the item as sender, and whoever handles those events moves the item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Controls 
{
    public class AccordionViewItem : UserControl 
    {
        /// <summary>
        /// Set by Collapse and cleared by Expand. The toggle and SetHeight read it to pick the
        /// item's height.
        /// </summary>
        public bool Collapsed;
        private bool _canMoveUp;
        private bool _canMoveDown;
        /// <summary>
        /// Guard against re-entry: setting titlePanel.Height inside ResizeHeader fires
        /// titlePanel_Resize, which calls ResizeHeader again.
        /// </summary>
        private bool _isResizingHeader;
        private Padding _headerPadding;
        private IContainer components;
        private Label caption;
        private PictureBox moveDown;
        private Panel controlPanel;
        private GradientFillPanel titlePanel;
        private PictureBox minimize;
        private PictureBox moveUp;

        public event EventHandler MoveUp;

        public event EventHandler MoveDown;

        public AccordionViewItem() 
        {
            InitializeComponent();
            // _canMoveUp already starts as false, so these setters see no change and do nothing.
            // The designer has already hidden both arrows.
            this.CanMoveUp = false;
            this.CanMoveDown = false;
            this._isResizingHeader = false;
        }

        public AccordionViewItem(string caption, Control control) : this()
        {
            this.Text = caption;
            this.Control = control;
            // Set again after the Control setter so the content area keeps the control's own
            // height. ResizeHeader then places controlPanel under the header.
            this.controlPanel.Height = this.Control.Height;
            this.ResizeHeader();
            // From now on, changes to the content control's height resize the content area through
            // Control_Resize.
            this.Control.Resize += this.Control_Resize;
        }

        protected void OnMoveUp(object sender, EventArgs args)
        {
            if (MoveUp != null)
            {
                MoveUp(sender, args);
            }
        }

        protected void OnMoveDown(object sender, EventArgs args)
        {
            if (MoveDown != null)
            {
                MoveDown(sender, args);
            }
        }


        public string Text
        {
            get
            {
                return caption.Text;
            }
            set
            {
                caption.Text = value;
                ResizeHeader();
            }
        }

        /// <summary>
        /// headerHeight is the text height. The icons are centred in a band of that height below
        /// HeaderPadding.Top. For example, an 11-pixel icon in a 20-pixel band gets Top (20-11)/2 =
        /// 4 plus the top padding, using integer division. The minimize icon is also centred across
        /// a square of that width at the left.
        /// </summary>
        private void ResizeHeader()
        {
            if (this._isResizingHeader)
            {
                return;
            }
            this._isResizingHeader = true;
            int headerHeight = TextRenderer.MeasureText(caption.Text, caption.Font).Height;

            this.minimize.Top = ((headerHeight - minimize.Height) / 2) + this.HeaderPadding.Top;
            this.minimize.Left = ((headerHeight - minimize.Width) / 2) + this.HeaderPadding.Left;


            this.moveDown.Top = ((headerHeight - moveDown.Height) / 2) + this.HeaderPadding.Top;
            // Right-aligned inside the right padding, with moveUp placed directly to its left.
            this.moveDown.Left = this.ClientRectangle.Width - this.HeaderPadding.Right - moveDown.Width;

            this.moveUp.Top = ((headerHeight - moveUp.Height) / 2) + this.HeaderPadding.Top;
            this.moveUp.Left = moveDown.Left - moveUp.Width;


            this.caption.Left = (headerHeight) + this.HeaderPadding.Left;
            this.caption.Top = this.HeaderPadding.Top;
            // The caption's right limit is half a header height before the first visible arrow, or
            // the right padding edge if no arrow shows. The minimize icon's right edge plus the
            // left padding is then subtracted. For example, width 300, no padding, no arrows, a
            // 20-pixel text height and an 11-wide icon at Left 4: 300-(4+11) = 285.
            this.caption.Width = (moveUp.Visible ? this.moveUp.Left - (headerHeight / 2) : moveDown.Visible ? this.moveDown.Left - (headerHeight / 2) : this.ClientRectangle.Width - this.HeaderPadding.Right)
                - (this.minimize.Left + this.minimize.Width + this.HeaderPadding.Left);
            this.caption.Height = headerHeight;


            // Assigned only when the height differs, because each assignment raises
            // titlePanel_Resize and then SetHeight.
            if (this.titlePanel.Height != this.caption.Height + this.HeaderPadding.Vertical)
            {
                this.titlePanel.Height = this.caption.Height + this.HeaderPadding.Vertical;
            }

            this.controlPanel.Top = this.titlePanel.Height;

            this._isResizingHeader = false;
        }

        public bool CanMoveUp
        {
            get
            {
                return this._canMoveUp;
            }
            set
            {
                // Acts only on a change. Visibility changes the caption width in ResizeHeader, so
                // the header is laid out again.
                if (this._canMoveUp != value)
                {
                    this.moveUp.Visible = value;
                    this._canMoveUp = value;
                    this.ResizeHeader();
                }
            }
        }

        public bool CanMoveDown
        {
            get
            {
                return this._canMoveDown;
            }
            set
            {
                if (this._canMoveDown != value)
                {
                    this.moveDown.Visible = value;
                    this._canMoveDown = value;
                    this.ResizeHeader();
                }
            }
        }

        public Control Control
        {
            get
            {
                // Only valid after a control has been assigned. The parameterless constructor
                // leaves controlPanel empty, and this index then throws.
                return this.controlPanel.Controls[0];
            }
            set
            {
                // The panel takes the control's height before docking, so Fill keeps the control's
                // own height instead of shrinking it to the panel.
                this.controlPanel.Controls.Clear();
                this.controlPanel.Controls.Add(value);
                this.controlPanel.Height = value.Height;
                value.Dock = DockStyle.Fill;
            }
        }

        public Color HeaderGradientStartColor
        {
            get
            {
                return this.titlePanel.StartColor;
            }
            set
            {
                this.titlePanel.StartColor = value;
            }
        }

        public Color HeaderGradientEndColor
        {
            get
            {
                return this.titlePanel.EndColor;
            }
            set
            {
                this.titlePanel.EndColor = value;
            }
        }

        [Description("The angle in degrees that the gradient should render")]
        [Category("Appearance")]
        public float HeaderGradientAngle
        {
            get
            {
                return this.titlePanel.GradientAngle;
            }
            set
            {
                this.titlePanel.GradientAngle = value;
            }
        }

        [Description("The font to use when rendering the header text")]
        [Category("Appearance")]
        public Color HeaderForeColor
        {
            get
            {
                return this.titlePanel.ForeColor;
            }
            set
            {
                this.titlePanel.ForeColor = value;
            }
        }

        [Description("The padding around the header")]
        [Category("Appearance")]
        public Padding HeaderPadding
        {
            get
            {
                return this._headerPadding;
            }
            set
            {
                // Kept here rather than on titlePanel, because ResizeHeader uses all four sides to
                // place the caption and icons.
                this._headerPadding = value;
                this.ResizeHeader();
            }
        }

        public Font HeaderFont
        {
            get
            {
                return this.caption.Font;
            }
            set
            {
                this.caption.Font = value;
                this.ResizeHeader();
            }
        }

        public Color HeaderBorderColor
        {
            get
            {
                return this.titlePanel.BorderColor;
            }
            set
            {
                this.titlePanel.BorderColor = value;
            }
        }

        public GradientFillPanel.BorderSidesEnum HeaderBorderSides
        {
            get
            {
                return this.titlePanel.BorderSides;
            }
            set
            {
                this.titlePanel.BorderSides = value;
            }
        }

        /// <summary>
        /// The content is docked Fill inside controlPanel, so a panel resize also resizes the
        /// control. Comparing first keeps the two from resizing each other back and forth.
        /// </summary>
        private void Control_Resize(object sender, EventArgs e)
        {
            if (this.controlPanel.Height != this.Control.Height)
            {
                this.controlPanel.Height = this.Control.Height;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the control minimize.
        /// </summary>
        private void minimize_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.Collapsed)
            {
                this.Expand();
            }
            else
            {
                this.Collapse();
            }
            return;
        }


        /// <summary>
        /// Handles the Click event of the moveUp control.
        /// </summary>
        private void moveUp_Click(object sender, EventArgs e)
        {
            this.OnMoveUp(this, e);
            return;
        }

        /// <summary>
        /// Handles the Click event of the moveDown control.
        /// </summary>
        private void moveDown_Click(object sender, EventArgs e)
        {
            this.OnMoveDown(this, e);
            return;
        }

        /// <summary>
        /// Handles the Resize event of the control titlePanel.
        /// </summary>
        private void titlePanel_Resize(object sender, EventArgs e)
        {
            // A change in header height moves the content and changes the item's total height, so
            // both are recomputed.
            this.ResizeHeader();
            this.SetHeight();
            return;
        }

        /// <summary>
        /// Handles the Resize event of the control controlPanel.
        /// </summary>
        private void controlPanel_Resize(object sender, EventArgs e)
        {
            this.SetHeight();
            return;
        }


        public void Expand()
        {
            this.Collapsed = false;
            // Loads the icon from the embedded resource stream again on each call.
            minimize.Image = new Bitmap(typeof(AccordionView).Assembly.GetManifestResourceStream("ElbeRix.Controls.Resources.minus.png"));
            // Changing Height raises the item's Resize, which a container such as AccordionView
            // uses to restack the items below.
            this.Height = titlePanel.Height + controlPanel.Height;
            controlPanel.Top = titlePanel.Height;
            controlPanel.Visible = true;
        }

        public void Collapse()
        {
            // Set before Height changes, so any SetHeight started by the resize already sees the
            // collapsed state.
            this.Collapsed = true;
            minimize.Image = new Bitmap(typeof(AccordionView).Assembly.GetManifestResourceStream("ElbeRix.Controls.Resources.plus.png")); 
            this.Height = titlePanel.Height;
            this.controlPanel.Visible = false;
        }

        private void SetHeight()
        {
            // Compared first so that an unchanged height raises no extra Resize events.
            if (this.Height != titlePanel.Height + (this.Collapsed ? 0 : controlPanel.Height))
            {
                this.Height = titlePanel.Height + (this.Collapsed ? 0 : controlPanel.Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// controlPanel is docked Bottom and titlePanel Top. Their starting sizes are replaced by
        /// ResizeHeader and the Control setter once content is supplied.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlPanel = new Panel();
            this.titlePanel = new GradientFillPanel();
            this.minimize = new PictureBox();
            this.moveDown = new PictureBox();
            this.moveUp = new PictureBox();
            this.caption = new Label();
            this.titlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.moveDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.moveUp)).BeginInit();
            this.SuspendLayout();
            // 
            // controlPanel
            // 
            this.controlPanel.Dock = DockStyle.Bottom;
            this.controlPanel.Location = new Point(0, 20);
            this.controlPanel.Margin = new Padding(3, 2, 3, 2);
            this.controlPanel.Name = "controlPanel";
            this.controlPanel.Size = new Size(300, 354);
            this.controlPanel.TabIndex = 5;
            this.controlPanel.Resize += this.controlPanel_Resize;
            // 
            // titlePanel
            // 
            this.titlePanel.BackColor = SystemColors.ActiveCaption;
            this.titlePanel.BorderColor = Color.Black;
            this.titlePanel.Controls.Add(this.minimize);
            this.titlePanel.Controls.Add(this.moveDown);
            this.titlePanel.Controls.Add(this.moveUp);
            this.titlePanel.Controls.Add(this.caption);
            this.titlePanel.Dock = DockStyle.Top;
            this.titlePanel.EndColor = SystemColors.Control;
            this.titlePanel.GradientAngle = 0F;
            this.titlePanel.Location = new Point(0, 0);
            this.titlePanel.Margin = new Padding(0);
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.Size = new Size(300, 20);
            this.titlePanel.StartColor = SystemColors.Control;
            this.titlePanel.TabIndex = 4;
            this.titlePanel.Resize += this.titlePanel_Resize;
            // 
            // minimize
            // 
            this.minimize.BackColor = Color.Transparent;
            this.minimize.Image = ElbeRix.Controls.Properties.Resources.minus;
            this.minimize.Location = new Point(0, 0);
            this.minimize.Margin = new Padding(0);
            this.minimize.Name = "minimize";
            this.minimize.Size = new Size(11, 11);
            this.minimize.SizeMode = PictureBoxSizeMode.AutoSize;
            this.minimize.TabIndex = 4;
            this.minimize.TabStop = false;
            this.minimize.MouseUp += this.minimize_MouseUp;
            // 
            // moveDown
            // 
            this.moveDown.BackColor = Color.Transparent;
            this.moveDown.Image = ElbeRix.Controls.Properties.Resources.arrow_down;
            this.moveDown.Location = new Point(284, 0);
            this.moveDown.Margin = new Padding(0);
            this.moveDown.Name = "moveDown";
            this.moveDown.Size = new Size(16, 16);
            this.moveDown.SizeMode = PictureBoxSizeMode.AutoSize;
            this.moveDown.TabIndex = 2;
            this.moveDown.TabStop = false;
            this.moveDown.Visible = false;
            this.moveDown.Click += this.moveDown_Click;
            // 
            // moveUp
            // 
            this.moveUp.BackColor = Color.Transparent;
            this.moveUp.Image = ElbeRix.Controls.Properties.Resources.arrow_up;
            this.moveUp.Location = new Point(264, 0);
            this.moveUp.Margin = new Padding(0);
            this.moveUp.Name = "moveUp";
            this.moveUp.Size = new Size(16, 16);
            this.moveUp.SizeMode = PictureBoxSizeMode.AutoSize;
            this.moveUp.TabIndex = 5;
            this.moveUp.TabStop = false;
            this.moveUp.Visible = false;
            this.moveUp.Click += this.moveUp_Click;
            // 
            // caption
            // 
            this.caption.AutoEllipsis = true;
            this.caption.BackColor = Color.Transparent;
            this.caption.Location = new Point(20, 0);
            this.caption.Name = "caption";
            this.caption.Size = new Size(244, 20);
            this.caption.TabIndex = 1;
            this.caption.TextAlign = ContentAlignment.MiddleLeft;
            this.caption.UseCompatibleTextRendering = true;
            // 
            // AccordionViewItem
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.controlPanel);
            this.Controls.Add(this.titlePanel);
            this.Margin = new Padding(3, 2, 3, 2);
            this.Name = "AccordionViewItem";
            this.Size = new Size(300, 374);
            this.titlePanel.ResumeLayout(false);
            this.titlePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.moveDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.moveUp)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
