/*
 * Shows a chart's data series names as a row of labels next to an EDIT button and reports clicks
 * on that button. SeriesNames and EmptyText pass straight through to the inner ColumnListPanel, so
 * the control keeps no display state of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls {
    /// <summary>
    /// Property grid control which lists the data series of a chart to edit.
    /// </summary>
    public class ChartDataSeriePropertyControl : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDataSeriePropertyControl"/> class.
        /// </summary>
        public ChartDataSeriePropertyControl(string emptyText = "No Series") {
            InitializeComponent();
            // Set after InitializeComponent, which assigns null to the panel's EmptyText, so the
            // constructor argument takes effect.
            EmptyText = emptyText;
        }

        /// <summary>
        /// Gets or sets the series names to display.
        /// </summary>
        public IEnumerable<string> SeriesNames {
            get { return listPanel.ColumnNames; }
            // The panel copies the sequence into an array and repaints at once; names that do not
            // fit the panel width are not drawn.
            set { listPanel.ColumnNames = value; }
        }

        /// <summary>
        /// Gets or sets the empty text.
        /// </summary>
        /// <value>The empty text.</value>
        public string EmptyText {
            get { return listPanel.EmptyText; }
            // The panel draws this text in italic gray only when there are no names.
            set { listPanel.EmptyText = value; }
        }

        /// <summary>
        /// Raised when the edit button has been clicked.
        /// </summary>
        public event EventHandler EditButtonClicked;

        void editButton_Click(object sender, EventArgs e) {
            // Raised with this control as sender and null event arguments; nothing is raised when
            // no handler is attached.
            if (EditButtonClicked != null) {
                EditButtonClicked(this, null);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.editButton = new ElbeRix.Controls.TextOnlyButton();
            this.listPanel = new ElbeRix.Flow.Designer.Controls.ColumnListPanel();
            this.SuspendLayout();
            // 
            // editButton
            // 
            this.editButton.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.editButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.editButton.DrawLines = false;
            this.editButton.Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editButton.ForeColor = System.Drawing.Color.Gray;
            this.editButton.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.editButton.Location = new System.Drawing.Point(331, 1);
            this.editButton.Name = "editButton";
            this.editButton.SelectedTab = false;
            this.editButton.Size = new System.Drawing.Size(40, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "EDIT";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // listPanel
            // 
            this.listPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listPanel.ColumnNames = new string[0];
            this.listPanel.EmptyText = null;
            this.listPanel.Location = new System.Drawing.Point(3, 3);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(322, 17);
            this.listPanel.TabIndex = 3;
            // 
            // ChartDataSeriePropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.editButton);
            this.Name = "ColumnCollectionPropertyGridItemControl";
            this.Size = new System.Drawing.Size(374, 23);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private ElbeRix.Controls.TextOnlyButton editButton;
        private ColumnListPanel listPanel;
    }
}
