namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    partial class CrmExecuteResultForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.resultPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // resultPanel
            // 
            this.resultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultPanel.Location = new System.Drawing.Point(0, 0);
            this.resultPanel.Name = "resultPanel";
            this.resultPanel.Size = new System.Drawing.Size(617, 355);
            this.resultPanel.TabIndex = 0;
            // 
            // CrmExecuteResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 355);
            this.Controls.Add(this.resultPanel);
            this.Name = "CrmExecuteResultForm";
            this.Text = "CrmExecuteResultForm";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel resultPanel;
    }
}
