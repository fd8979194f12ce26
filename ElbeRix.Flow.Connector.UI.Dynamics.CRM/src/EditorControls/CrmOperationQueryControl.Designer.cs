using ElbeRix.Controls;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    partial class CrmOperationQueryControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AccordionView crmAccordionView;
        private CrmAttributeListBox attributeCheckedListBox;
        private Label attributesLabel;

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
            this.crmAccordionView = new ElbeRix.Controls.AccordionView();
            this.attributesLabel = new System.Windows.Forms.Label();
            this.attributeCheckedListBox = new ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo.CrmAttributeListBox();
            this.SuspendLayout();
            // 
            // crmAccordionView
            // 
            this.crmAccordionView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.crmAccordionView.AutoScroll = true;
            this.crmAccordionView.BackColor = System.Drawing.Color.DarkGray;
            this.crmAccordionView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crmAccordionView.HeaderBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.crmAccordionView.HeaderBorderSides = default(ElbeRix.Controls.GradientFillPanel.BorderSidesEnum);
            this.crmAccordionView.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.crmAccordionView.HeaderForeColor = System.Drawing.Color.Black;
            this.crmAccordionView.HeaderGradientAngle = 90F;
            this.crmAccordionView.HeaderGradientEndColor = System.Drawing.Color.Silver;
            this.crmAccordionView.HeaderGradientStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.crmAccordionView.HeaderPadding = new System.Windows.Forms.Padding(5);
            this.crmAccordionView.Location = new System.Drawing.Point(0, 187);
            this.crmAccordionView.Margin = new System.Windows.Forms.Padding(2);
            this.crmAccordionView.Name = "crmAccordionView";
            this.crmAccordionView.Size = new System.Drawing.Size(514, 141);
            this.crmAccordionView.TabIndex = 0;
            // 
            // attributesLabel
            // 
            this.attributesLabel.AutoSize = true;
            this.attributesLabel.Location = new System.Drawing.Point(0, 0);
            this.attributesLabel.Name = "attributesLabel";
            this.attributesLabel.Size = new System.Drawing.Size(54, 13);
            this.attributesLabel.TabIndex = 2;
            this.attributesLabel.Text = "Attributes:";
            // 
            // attributeCheckedListBox
            // 
            this.attributeCheckedListBox.FormattingEnabled = true;
            this.attributeCheckedListBox.Location = new System.Drawing.Point(64, 0);
            this.attributeCheckedListBox.Name = "attributeCheckedListBox";
            this.attributeCheckedListBox.Size = new System.Drawing.Size(270, 184);
            this.attributeCheckedListBox.TabIndex = 1;
            // 
            // CrmOperationQueryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.attributesLabel);
            this.Controls.Add(this.attributeCheckedListBox);
            this.Controls.Add(this.crmAccordionView);
            this.Name = "CrmOperationQueryControl";
            this.Size = new System.Drawing.Size(520, 330);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
