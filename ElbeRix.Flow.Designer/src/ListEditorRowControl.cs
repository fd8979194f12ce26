/*
 * Builds one list row: a content panel with minus and plus buttons on its right. The button images
 * load once in the static constructor and are shared by every row. Clicks are re-raised as
 * RemoveButtonClick and AddButtonClick, and setting ContentControl swaps the panel's child and
 * resizes the row to fit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer
{
    public partial class ListEditorRowControl : UserControl
    {
        private Control contentControl;

        public static Image PlusImage { get; private set; }
        public static Image MinusImage { get; private set; }

        static ListEditorRowControl()
        {
            PlusImage = ImageManager.GetImage("Controls.ListEditorInternals", "plus.png");
            MinusImage = ImageManager.GetImage("Controls.ListEditorInternals", "minus.png");
        }

        public ListEditorRowControl()
        {
            InitializeComponent();
        }

        public event EventHandler AddButtonClick;
        public event EventHandler RemoveButtonClick;

        protected override void OnLoad(EventArgs e)
        {
            this.addButton.Image = PlusImage;
            this.removeButton.Image = MinusImage;
            // Wired in OnLoad, so these events fire only after the row has loaded; the sender is
            // the row, not the button.
            this.addButton.Click += (a, b) =>
            {
                if (this.AddButtonClick != null)
                    this.AddButtonClick(this, new EventArgs());
            };
            this.removeButton.Click += (a, b) =>
            {
                if (this.RemoveButtonClick != null)
                    this.RemoveButtonClick(this, new EventArgs());
            };

            base.OnLoad(e);
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                // Keeps the hosted control's background in step with the row; a control set later
                // does not get the color copied.
                if (this.contentControl != null)
                    this.contentControl.BackColor = value;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.contentControl != null)
                this.contentControl.Width = this.contentPanel.Width;
        }

        public Control ContentControl
        {
            get => this.contentControl;
            set
            {
                this.contentControl = value;
                this.contentPanel.Controls.Clear();
                this.contentPanel.Controls.Add(this.contentControl);

                // Needs a non-null control, since its Height is read. Example: a row 23 high whose
                // panel is 23 high, given a 40-high control, becomes 23 - 23 + 40 = 40, and the
                // panel becomes 40.
                this.Height = this.Height - this.contentPanel.Height + this.contentControl.Height;
                this.contentPanel.Height = this.contentControl.Height;
            }
        }
    }
}
