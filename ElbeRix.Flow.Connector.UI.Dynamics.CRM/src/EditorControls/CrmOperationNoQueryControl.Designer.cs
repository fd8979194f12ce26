using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.SplitButtonControls;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    partial class CrmOperationNoQueryControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label keyLabel;
        private AmazingPropertyGrid crmGrid;
        private TypeOrScriptControl keyControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.keyLabel = new System.Windows.Forms.Label();
            this.crmGrid = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
            this.keyControl = new ElbeRix.Controls.SplitButtonControls.TypeOrScriptControl();
            this.SuspendLayout();
            // 
            // keyLabel
            // 
            this.keyLabel.AutoSize = true;
            this.keyLabel.Location = new System.Drawing.Point(-1, 6);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(21, 13);
            this.keyLabel.TabIndex = 0;
            this.keyLabel.Text = "ID:";
            // 
            // crmGrid
            // 
            this.crmGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.crmGrid.AutoScroll = true;
            this.crmGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crmGrid.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.crmGrid.Location = new System.Drawing.Point(0, 30);
            this.crmGrid.Name = "crmGrid";
            this.crmGrid.PropertyGridAdapter = null;
            this.crmGrid.Size = new System.Drawing.Size(517, 300);
            this.crmGrid.TabIndex = 2;
            this.crmGrid.WrapContents = false;
            // 
            // keyControl
            // 
            this.keyControl.Location = new System.Drawing.Point(64, 3);
            this.keyControl.Name = "keyControl";
            this.keyControl.Size = new System.Drawing.Size(270, 20);
            this.keyControl.TabIndex = 3;
            // 
            // CrmOperationNoQueryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.keyControl);
            this.Controls.Add(this.crmGrid);
            this.Controls.Add(this.keyLabel);
            this.Name = "CrmOperationNoQueryControl";
            this.Size = new System.Drawing.Size(520, 330);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
