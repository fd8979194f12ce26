/*
 * Shows a panel saying that other executions are still finishing, with a button that passes its
 * click to the handler stored in MoveForward; if no handler is set, the click does nothing.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.DebugClient.UI
{
    public class HoldingTesterControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private ElbeRix.Controls.Designable.DesignableButton moveForwardButton;

        public HoldingTesterControl()
        {
            InitializeComponent();
            this.moveForwardButton.Design = ElbeRix.Controls.Designable.CommonDesigns.ButtonDesign;
        }

        /// <summary>
        /// Because this is a property rather than an event, assigning it replaces any earlier
        /// handler.
        /// </summary>
        public EventHandler MoveForward { get; set; }

        private void moveForwardButton_Click(object sender, EventArgs e)
        {
            this.MoveForward?.Invoke(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            moveForwardButton = new ElbeRix.Controls.Designable.DesignableButton();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            label1.Location = new System.Drawing.Point(4, 4);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(210, 15);
            label1.TabIndex = 0;
            label1.Text = "Waiting for other executions to finalize";
            moveForwardButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            moveForwardButton.FlatStyle = FlatStyle.Flat;
            moveForwardButton.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            moveForwardButton.Location = new System.Drawing.Point(7, 37);
            moveForwardButton.Name = "moveForwardButton";
            moveForwardButton.Size = new System.Drawing.Size(105, 23);
            moveForwardButton.TabIndex = 2;
            moveForwardButton.Text = "Move forward";
            moveForwardButton.UseVisualStyleBackColor = true;
            moveForwardButton.Click += new EventHandler(moveForwardButton_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(moveForwardButton);
            Controls.Add(label1);
            Name = "HoldingTesterControl";
            Size = new System.Drawing.Size(220, 72);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
