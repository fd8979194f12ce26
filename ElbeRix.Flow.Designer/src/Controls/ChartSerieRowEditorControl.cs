/*
 * Edits one ChartDataSerieModel as a row. A variable picker chooses the source column and a
 * checkbox sets Include. Up and down buttons raise MoveUp and MoveDown so the hosting list can
 * reorder rows. Bind must be called before user input, because the change handlers write straight
 * into the bound model.
 */
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;


namespace ElbeRix.Flow.Designer.Controls {
    public class ChartSerieRowEditorControl : UserControl {

        public ChartSerieRowEditorControl() {
            InitializeComponent();
        }

        public ChartDataSerieModel SerieModel {
            get {
                // Returns the model passed to Bind, or null before Bind has been called.
                return _item;
            }
        }

        public void Bind(ChartDataSerieModel model, IVariableSpace sourceColumns) {
            _item = model;

            // Fills the picker with the available source columns and preselects the model's
            // current column.
            sourcePicker.Bind(sourceColumns, _item.SourceColumn, false);

            // The checkbox is set before its handler is attached, so loading the model's value
            // does not write back into the model.
            includeCheckbox.Checked = model.Include;
            includeCheckbox.CheckedChanged += OnIncludeCheckedChanged;
            sourcePicker.VariableReferenceChanged += OnVariableReferenceChanged;
        }

        void OnVariableReferenceChanged(object sender, EventArgs e) {
            // The picker's usage is cast to DesignerVariableUsage; a value of another type would
            // make this cast throw.
            _item.SourceColumn = (DesignerVariableUsage)sourcePicker.VariableUsage;
        }

        void OnIncludeCheckedChanged(object sender, EventArgs e) {
            _item.Include = includeCheckbox.Checked;
        }

        public event EventHandler MoveUp;

        void OnUpButtonClick(object sender, EventArgs e) {
            // The control only signals the request; moving the row is left to subscribers, and
            // nothing happens when there are none.
            MoveUp?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler MoveDown;

        void OnDownButtonClick(object sender, EventArgs e) {
            MoveDown?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.includeCheckbox = new System.Windows.Forms.CheckBox();
            this.downButton = new ElbeRix.Flow.Designer.Controls.UnselectableButton();
            this.upButton = new ElbeRix.Flow.Designer.Controls.UnselectableButton();
            this.dottedLineControl1 = new ElbeRix.Controls.DottedLineControl();
            this.clickThroughLabel1 = new ElbeRix.Controls.ClickThrough.ClickThroughLabel();
            this.sourcePicker = new ElbeRix.Controls.Variable.VariableBrowserControl();
            this.SuspendLayout();
            // 
            // includeCheckbox
            // 
            this.includeCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.includeCheckbox.AutoSize = true;
            this.includeCheckbox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.includeCheckbox.Location = new System.Drawing.Point(595, 23);
            this.includeCheckbox.Name = "includeCheckbox";
            this.includeCheckbox.Size = new System.Drawing.Size(64, 17);
            this.includeCheckbox.TabIndex = 4;
            this.includeCheckbox.Text = "Include";
            this.includeCheckbox.UseVisualStyleBackColor = true;
            // 
            // downButton
            // 
            this.downButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.downButton.FlatAppearance.BorderSize = 0;
            this.downButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.downButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.arrowdown;
            this.downButton.Location = new System.Drawing.Point(670, 32);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(23, 23);
            this.downButton.TabIndex = 8;
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.OnDownButtonClick);
            // 
            // upButton
            // 
            this.upButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.upButton.FlatAppearance.BorderSize = 0;
            this.upButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.upButton.Image = global::ElbeRix.Flow.Designer.Properties.Resources.arrowup;
            this.upButton.Location = new System.Drawing.Point(670, 6);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(23, 23);
            this.upButton.TabIndex = 7;
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.OnUpButtonClick);
            // 
            // dottedLineControl1
            // 
            this.dottedLineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dottedLineControl1.BackColor = System.Drawing.Color.Transparent;
            this.dottedLineControl1.Location = new System.Drawing.Point(659, 0);
            this.dottedLineControl1.Name = "dottedLineControl1";
            this.dottedLineControl1.Size = new System.Drawing.Size(14, 60);
            this.dottedLineControl1.TabIndex = 9;
            this.dottedLineControl1.Text = "dottedLineControl1";
            // 
            // clickThroughLabel1
            // 
            this.clickThroughLabel1.AutoSize = true;
            this.clickThroughLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clickThroughLabel1.Location = new System.Drawing.Point(8, 8);
            this.clickThroughLabel1.Name = "clickThroughLabel1";
            this.clickThroughLabel1.Size = new System.Drawing.Size(42, 13);
            this.clickThroughLabel1.TabIndex = 5;
            this.clickThroughLabel1.Text = "Source";
            // 
            // sourcePicker
            // 
            this.sourcePicker.AllWhite = false;
            this.sourcePicker.Location = new System.Drawing.Point(8, 27);
            this.sourcePicker.Name = "sourcePicker";
            this.sourcePicker.Size = new System.Drawing.Size(166, 21);
            this.sourcePicker.TabIndex = 0;
            // 
            // ChartSerieRowEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dottedLineControl1);
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.clickThroughLabel1);
            this.Controls.Add(this.includeCheckbox);
            this.Controls.Add(this.sourcePicker);
            this.Name = "ChartSerieRowEditorControl";
            this.Size = new System.Drawing.Size(698, 60);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        ChartDataSerieModel _item;

        private System.ComponentModel.IContainer components = null;
        private ElbeRix.Controls.Variable.VariableBrowserControl sourcePicker;
        private System.Windows.Forms.CheckBox includeCheckbox;
        private ElbeRix.Controls.ClickThrough.ClickThroughLabel clickThroughLabel1;
        private UnselectableButton upButton;
        private UnselectableButton downButton;
        private ElbeRix.Controls.DottedLineControl dottedLineControl1;
    }
}
