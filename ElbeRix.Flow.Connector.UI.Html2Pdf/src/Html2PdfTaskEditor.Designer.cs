namespace ElbeRix.Flow.Connector.UI.Html2Pdf
{
    partial class Html2PdfTaskEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.pageSizeLabel = new System.Windows.Forms.Label();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.fileNameField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.pageSizeComboBox = new System.Windows.Forms.ComboBox();
            this.signatureField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.signatureLabel = new System.Windows.Forms.Label();
            this.pageOrientationCb = new System.Windows.Forms.ComboBox();
            this.pageOrientationLabel = new System.Windows.Forms.Label();
            this.marginTopField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.marginBottomField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.marginLeftField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.marginRightField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.marginTopLabel = new System.Windows.Forms.Label();
            this.marginBottomLabel = new System.Windows.Forms.Label();
            this.marginLeftLabel = new System.Windows.Forms.Label();
            this.marginRightLabel = new System.Windows.Forms.Label();
            this.pdfAppendRecBrowser = new ElbeRix.Controls.Variable.VariableBrowserControl();
            this.manualYSizeFieldLabel = new System.Windows.Forms.Label();
            this.manualXSizeFieldLabel = new System.Windows.Forms.Label();
            this.manualYSizeField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.manualXSizeField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.layoutSettingsGb = new System.Windows.Forms.GroupBox();
            this.pageLayoutGb = new System.Windows.Forms.GroupBox();
            this.prependStartPageLabel = new System.Windows.Forms.Label();
            this.prependEndPageLabel = new System.Windows.Forms.Label();
            this.appendStartPageLabel = new System.Windows.Forms.Label();
            this.appendEndPageLabel = new System.Windows.Forms.Label();
            this.manualPageLayoutRb = new System.Windows.Forms.RadioButton();
            this.selectPageLayoutRb = new System.Windows.Forms.RadioButton();
            this.manualPageLayoutGb = new System.Windows.Forms.GroupBox();
            this.editHtmlButton = new System.Windows.Forms.Button();
            this.enableAppendPdfCb = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.prependPdfTab = new System.Windows.Forms.TabPage();
            this.prependGb = new System.Windows.Forms.GroupBox();
            this.pdfPrependRecBrowser = new ElbeRix.Controls.Variable.VariableBrowserControl();
            this.prependUseAllCb = new System.Windows.Forms.CheckBox();
            this.prependEndPageField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.prependStartPageField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.designPdfTab = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.previewBtn = new System.Windows.Forms.Button();
            this.appendPdfTab = new System.Windows.Forms.TabPage();
            this.appendGb = new System.Windows.Forms.GroupBox();
            this.appendUseAllCb = new System.Windows.Forms.CheckBox();
            this.appendEndPageField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.appendStartPageField = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.enablePrependPdfCb = new System.Windows.Forms.CheckBox();
            this.operationsGb = new System.Windows.Forms.GroupBox();
            this.mergeRb = new System.Windows.Forms.RadioButton();
            this.designAndRb = new System.Windows.Forms.RadioButton();
            this.designRb = new System.Windows.Forms.RadioButton();
            this.layoutSettingsGb.SuspendLayout();
            this.pageLayoutGb.SuspendLayout();
            this.manualPageLayoutGb.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.prependPdfTab.SuspendLayout();
            this.prependGb.SuspendLayout();
            this.designPdfTab.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.appendPdfTab.SuspendLayout();
            this.appendGb.SuspendLayout();
            this.operationsGb.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageSizeLabel
            // 
            this.pageSizeLabel.AutoSize = true;
            this.pageSizeLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pageSizeLabel.Location = new System.Drawing.Point(9, 16);
            this.pageSizeLabel.Name = "pageSizeLabel";
            this.pageSizeLabel.Size = new System.Drawing.Size(58, 13);
            this.pageSizeLabel.TabIndex = 0;
            this.pageSizeLabel.Text = "Page Size:";
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileNameLabel.Location = new System.Drawing.Point(317, 16);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(126, 13);
            this.fileNameLabel.TabIndex = 0;
            this.fileNameLabel.Text = "Output PDF File Name:";
            // 
            // fileNameField
            // 
            this.fileNameField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileNameField.BackColor = System.Drawing.Color.White;
            this.fileNameField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fileNameField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileNameField.Location = new System.Drawing.Point(320, 36);
            this.fileNameField.Margin = new System.Windows.Forms.Padding(4);
            this.fileNameField.Name = "fileNameField";
            this.fileNameField.Size = new System.Drawing.Size(324, 23);
            this.fileNameField.TabIndex = 0;
            this.fileNameField.VariableSpace = null;
            // 
            // pageSizeComboBox
            // 
            this.pageSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pageSizeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pageSizeComboBox.FormattingEnabled = true;
            this.pageSizeComboBox.Location = new System.Drawing.Point(9, 33);
            this.pageSizeComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.pageSizeComboBox.Name = "pageSizeComboBox";
            this.pageSizeComboBox.Size = new System.Drawing.Size(146, 21);
            this.pageSizeComboBox.TabIndex = 75;
            // 
            // signatureField
            // 
            this.signatureField.BackColor = System.Drawing.Color.White;
            this.signatureField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.signatureField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.signatureField.Location = new System.Drawing.Point(13, 84);
            this.signatureField.Margin = new System.Windows.Forms.Padding(4);
            this.signatureField.Name = "signatureField";
            this.signatureField.Size = new System.Drawing.Size(228, 23);
            this.signatureField.TabIndex = 65;
            this.signatureField.VariableSpace = null;
            // 
            // signatureLabel
            // 
            this.signatureLabel.AutoSize = true;
            this.signatureLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.signatureLabel.Location = new System.Drawing.Point(10, 67);
            this.signatureLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.signatureLabel.Name = "signatureLabel";
            this.signatureLabel.Size = new System.Drawing.Size(104, 13);
            this.signatureLabel.TabIndex = 0;
            this.signatureLabel.Text = "Images/signatures:";
            // 
            // pageOrientationCb
            // 
            this.pageOrientationCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pageOrientationCb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pageOrientationCb.FormattingEnabled = true;
            this.pageOrientationCb.Location = new System.Drawing.Point(9, 84);
            this.pageOrientationCb.Margin = new System.Windows.Forms.Padding(2);
            this.pageOrientationCb.Name = "pageOrientationCb";
            this.pageOrientationCb.Size = new System.Drawing.Size(146, 21);
            this.pageOrientationCb.TabIndex = 80;
            // 
            // pageOrientationLabel
            // 
            this.pageOrientationLabel.AutoSize = true;
            this.pageOrientationLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.pageOrientationLabel.Location = new System.Drawing.Point(9, 67);
            this.pageOrientationLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.pageOrientationLabel.Name = "pageOrientationLabel";
            this.pageOrientationLabel.Size = new System.Drawing.Size(98, 13);
            this.pageOrientationLabel.TabIndex = 0;
            this.pageOrientationLabel.Text = "Page Orientation:";
            // 
            // marginTopField
            // 
            this.marginTopField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.marginTopField.BackColor = System.Drawing.Color.White;
            this.marginTopField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.marginTopField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginTopField.Location = new System.Drawing.Point(13, 33);
            this.marginTopField.Margin = new System.Windows.Forms.Padding(4);
            this.marginTopField.Name = "marginTopField";
            this.marginTopField.Size = new System.Drawing.Size(140, 23);
            this.marginTopField.TabIndex = 100;
            this.marginTopField.VariableSpace = null;
            // 
            // marginBottomField
            // 
            this.marginBottomField.BackColor = System.Drawing.Color.White;
            this.marginBottomField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.marginBottomField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginBottomField.Location = new System.Drawing.Point(162, 33);
            this.marginBottomField.Margin = new System.Windows.Forms.Padding(4);
            this.marginBottomField.Name = "marginBottomField";
            this.marginBottomField.Size = new System.Drawing.Size(140, 23);
            this.marginBottomField.TabIndex = 105;
            this.marginBottomField.VariableSpace = null;
            // 
            // marginLeftField
            // 
            this.marginLeftField.BackColor = System.Drawing.Color.White;
            this.marginLeftField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.marginLeftField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginLeftField.Location = new System.Drawing.Point(311, 33);
            this.marginLeftField.Margin = new System.Windows.Forms.Padding(4);
            this.marginLeftField.Name = "marginLeftField";
            this.marginLeftField.Size = new System.Drawing.Size(140, 23);
            this.marginLeftField.TabIndex = 110;
            this.marginLeftField.VariableSpace = null;
            // 
            // marginRightField
            // 
            this.marginRightField.BackColor = System.Drawing.Color.White;
            this.marginRightField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.marginRightField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginRightField.Location = new System.Drawing.Point(461, 33);
            this.marginRightField.Margin = new System.Windows.Forms.Padding(4);
            this.marginRightField.Name = "marginRightField";
            this.marginRightField.Size = new System.Drawing.Size(146, 23);
            this.marginRightField.TabIndex = 115;
            this.marginRightField.VariableSpace = null;
            // 
            // marginTopLabel
            // 
            this.marginTopLabel.AutoSize = true;
            this.marginTopLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginTopLabel.Location = new System.Drawing.Point(10, 16);
            this.marginTopLabel.Name = "marginTopLabel";
            this.marginTopLabel.Size = new System.Drawing.Size(54, 13);
            this.marginTopLabel.TabIndex = 0;
            this.marginTopLabel.Text = "Top (pts):";
            // 
            // marginBottomLabel
            // 
            this.marginBottomLabel.AutoSize = true;
            this.marginBottomLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginBottomLabel.Location = new System.Drawing.Point(158, 16);
            this.marginBottomLabel.Name = "marginBottomLabel";
            this.marginBottomLabel.Size = new System.Drawing.Size(72, 13);
            this.marginBottomLabel.TabIndex = 0;
            this.marginBottomLabel.Text = "Bottom (pts):";
            // 
            // marginLeftLabel
            // 
            this.marginLeftLabel.AutoSize = true;
            this.marginLeftLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginLeftLabel.Location = new System.Drawing.Point(308, 16);
            this.marginLeftLabel.Name = "marginLeftLabel";
            this.marginLeftLabel.Size = new System.Drawing.Size(54, 13);
            this.marginLeftLabel.TabIndex = 0;
            this.marginLeftLabel.Text = "Left (pts):";
            // 
            // marginRightLabel
            // 
            this.marginRightLabel.AutoSize = true;
            this.marginRightLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.marginRightLabel.Location = new System.Drawing.Point(458, 16);
            this.marginRightLabel.Name = "marginRightLabel";
            this.marginRightLabel.Size = new System.Drawing.Size(63, 13);
            this.marginRightLabel.TabIndex = 0;
            this.marginRightLabel.Text = "Right (pts):";
            // 
            // pdfAppendRecBrowser
            // 
            this.pdfAppendRecBrowser.AllWhite = false;
            this.pdfAppendRecBrowser.Location = new System.Drawing.Point(13, 31);
            this.pdfAppendRecBrowser.Name = "pdfAppendRecBrowser";
            this.pdfAppendRecBrowser.Size = new System.Drawing.Size(194, 22);
            this.pdfAppendRecBrowser.TabIndex = 120;
            // 
            // manualYSizeFieldLabel
            // 
            this.manualYSizeFieldLabel.AutoSize = true;
            this.manualYSizeFieldLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualYSizeFieldLabel.Location = new System.Drawing.Point(7, 16);
            this.manualYSizeFieldLabel.Name = "manualYSizeFieldLabel";
            this.manualYSizeFieldLabel.Size = new System.Drawing.Size(70, 13);
            this.manualYSizeFieldLabel.TabIndex = 56;
            this.manualYSizeFieldLabel.Text = "Height (pts):";
            // 
            // manualXSizeFieldLabel
            // 
            this.manualXSizeFieldLabel.AutoSize = true;
            this.manualXSizeFieldLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualXSizeFieldLabel.Location = new System.Drawing.Point(7, 67);
            this.manualXSizeFieldLabel.Name = "manualXSizeFieldLabel";
            this.manualXSizeFieldLabel.Size = new System.Drawing.Size(67, 13);
            this.manualXSizeFieldLabel.TabIndex = 57;
            this.manualXSizeFieldLabel.Text = "Width (pts):";
            // 
            // manualYSizeField
            // 
            this.manualYSizeField.BackColor = System.Drawing.Color.White;
            this.manualYSizeField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.manualYSizeField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualYSizeField.Location = new System.Drawing.Point(7, 33);
            this.manualYSizeField.Margin = new System.Windows.Forms.Padding(4);
            this.manualYSizeField.Name = "manualYSizeField";
            this.manualYSizeField.Size = new System.Drawing.Size(146, 23);
            this.manualYSizeField.TabIndex = 90;
            this.manualYSizeField.VariableSpace = null;
            // 
            // manualXSizeField
            // 
            this.manualXSizeField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.manualXSizeField.BackColor = System.Drawing.Color.White;
            this.manualXSizeField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.manualXSizeField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualXSizeField.Location = new System.Drawing.Point(7, 84);
            this.manualXSizeField.Margin = new System.Windows.Forms.Padding(4);
            this.manualXSizeField.Name = "manualXSizeField";
            this.manualXSizeField.Size = new System.Drawing.Size(146, 23);
            this.manualXSizeField.TabIndex = 95;
            this.manualXSizeField.VariableSpace = null;
            // 
            // layoutSettingsGb
            // 
            this.layoutSettingsGb.Controls.Add(this.marginTopLabel);
            this.layoutSettingsGb.Controls.Add(this.marginTopField);
            this.layoutSettingsGb.Controls.Add(this.marginBottomLabel);
            this.layoutSettingsGb.Controls.Add(this.marginBottomField);
            this.layoutSettingsGb.Controls.Add(this.marginLeftField);
            this.layoutSettingsGb.Controls.Add(this.marginLeftLabel);
            this.layoutSettingsGb.Controls.Add(this.marginRightLabel);
            this.layoutSettingsGb.Controls.Add(this.marginRightField);
            this.layoutSettingsGb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.layoutSettingsGb.Location = new System.Drawing.Point(14, 138);
            this.layoutSettingsGb.Name = "layoutSettingsGb";
            this.layoutSettingsGb.Size = new System.Drawing.Size(619, 74);
            this.layoutSettingsGb.TabIndex = 64;
            this.layoutSettingsGb.TabStop = false;
            this.layoutSettingsGb.Text = "Page Margins";
            // 
            // pageLayoutGb
            // 
            this.pageLayoutGb.Controls.Add(this.pageSizeLabel);
            this.pageLayoutGb.Controls.Add(this.pageSizeComboBox);
            this.pageLayoutGb.Controls.Add(this.pageOrientationCb);
            this.pageLayoutGb.Controls.Add(this.pageOrientationLabel);
            this.pageLayoutGb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pageLayoutGb.Location = new System.Drawing.Point(290, 8);
            this.pageLayoutGb.Name = "pageLayoutGb";
            this.pageLayoutGb.Size = new System.Drawing.Size(163, 124);
            this.pageLayoutGb.TabIndex = 66;
            this.pageLayoutGb.TabStop = false;
            // 
            // prependStartPageLabel
            // 
            this.prependStartPageLabel.AutoSize = true;
            this.prependStartPageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.prependStartPageLabel.Location = new System.Drawing.Point(11, 86);
            this.prependStartPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.prependStartPageLabel.Name = "prependStartPageLabel";
            this.prependStartPageLabel.Size = new System.Drawing.Size(59, 13);
            this.prependStartPageLabel.TabIndex = 75;
            this.prependStartPageLabel.Text = "Start Page";
            // 
            // prependEndPageLabel
            // 
            this.prependEndPageLabel.AutoSize = true;
            this.prependEndPageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.prependEndPageLabel.Location = new System.Drawing.Point(175, 86);
            this.prependEndPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.prependEndPageLabel.Name = "prependEndPageLabel";
            this.prependEndPageLabel.Size = new System.Drawing.Size(55, 13);
            this.prependEndPageLabel.TabIndex = 74;
            this.prependEndPageLabel.Text = "End Page";
            // 
            // appendStartPageLabel
            // 
            this.appendStartPageLabel.AutoSize = true;
            this.appendStartPageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.appendStartPageLabel.Location = new System.Drawing.Point(11, 86);
            this.appendStartPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.appendStartPageLabel.Name = "appendStartPageLabel";
            this.appendStartPageLabel.Size = new System.Drawing.Size(59, 13);
            this.appendStartPageLabel.TabIndex = 75;
            this.appendStartPageLabel.Text = "Start Page";
            // 
            // appendEndPageLabel
            // 
            this.appendEndPageLabel.AutoSize = true;
            this.appendEndPageLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.appendEndPageLabel.Location = new System.Drawing.Point(175, 86);
            this.appendEndPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.appendEndPageLabel.Name = "appendEndPageLabel";
            this.appendEndPageLabel.Size = new System.Drawing.Size(55, 13);
            this.appendEndPageLabel.TabIndex = 74;
            this.appendEndPageLabel.Text = "End Page";
            // 
            // manualPageLayoutRb
            // 
            this.manualPageLayoutRb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualPageLayoutRb.Location = new System.Drawing.Point(473, 6);
            this.manualPageLayoutRb.Name = "manualPageLayoutRb";
            this.manualPageLayoutRb.Size = new System.Drawing.Size(124, 17);
            this.manualPageLayoutRb.TabIndex = 85;
            this.manualPageLayoutRb.TabStop = true;
            this.manualPageLayoutRb.Text = "Manual Page Layout";
            this.manualPageLayoutRb.UseVisualStyleBackColor = true;
            // 
            // selectPageLayoutRb
            // 
            this.selectPageLayoutRb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectPageLayoutRb.Location = new System.Drawing.Point(295, 6);
            this.selectPageLayoutRb.Name = "selectPageLayoutRb";
            this.selectPageLayoutRb.Size = new System.Drawing.Size(118, 17);
            this.selectPageLayoutRb.TabIndex = 70;
            this.selectPageLayoutRb.TabStop = true;
            this.selectPageLayoutRb.Text = "Select Page Layout";
            this.selectPageLayoutRb.UseVisualStyleBackColor = true;
            // 
            // manualPageLayoutGb
            // 
            this.manualPageLayoutGb.Controls.Add(this.manualYSizeField);
            this.manualPageLayoutGb.Controls.Add(this.manualXSizeField);
            this.manualPageLayoutGb.Controls.Add(this.manualXSizeFieldLabel);
            this.manualPageLayoutGb.Controls.Add(this.manualYSizeFieldLabel);
            this.manualPageLayoutGb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manualPageLayoutGb.Location = new System.Drawing.Point(468, 8);
            this.manualPageLayoutGb.Name = "manualPageLayoutGb";
            this.manualPageLayoutGb.Size = new System.Drawing.Size(165, 124);
            this.manualPageLayoutGb.TabIndex = 67;
            this.manualPageLayoutGb.TabStop = false;
            // 
            // editHtmlButton
            // 
            this.editHtmlButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.editHtmlButton.Location = new System.Drawing.Point(13, 31);
            this.editHtmlButton.Name = "editHtmlButton";
            this.editHtmlButton.Size = new System.Drawing.Size(111, 23);
            this.editHtmlButton.TabIndex = 55;
            this.editHtmlButton.Text = "Open Editor";
            this.editHtmlButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.editHtmlButton.UseVisualStyleBackColor = true;
            // 
            // enableAppendPdfCb
            // 
            this.enableAppendPdfCb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.enableAppendPdfCb.Location = new System.Drawing.Point(193, 42);
            this.enableAppendPdfCb.Name = "enableAppendPdfCb";
            this.enableAppendPdfCb.Size = new System.Drawing.Size(74, 17);
            this.enableAppendPdfCb.TabIndex = 30;
            this.enableAppendPdfCb.Text = "Append";
            this.enableAppendPdfCb.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.prependPdfTab);
            this.tabControl1.Controls.Add(this.designPdfTab);
            this.tabControl1.Controls.Add(this.appendPdfTab);
            this.tabControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new System.Drawing.Point(11, 81);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(655, 543);
            this.tabControl1.TabIndex = 76;
            // 
            // prependPdfTab
            // 
            this.prependPdfTab.Controls.Add(this.prependGb);
            this.prependPdfTab.Location = new System.Drawing.Point(4, 22);
            this.prependPdfTab.Name = "prependPdfTab";
            this.prependPdfTab.Padding = new System.Windows.Forms.Padding(3);
            this.prependPdfTab.Size = new System.Drawing.Size(647, 517);
            this.prependPdfTab.TabIndex = 0;
            this.prependPdfTab.Text = "Prepend PDF";
            this.prependPdfTab.UseVisualStyleBackColor = true;
            // 
            // prependGb
            // 
            this.prependGb.Controls.Add(this.pdfPrependRecBrowser);
            this.prependGb.Controls.Add(this.prependUseAllCb);
            this.prependGb.Controls.Add(this.prependEndPageLabel);
            this.prependGb.Controls.Add(this.prependEndPageField);
            this.prependGb.Controls.Add(this.prependStartPageLabel);
            this.prependGb.Controls.Add(this.prependStartPageField);
            this.prependGb.Location = new System.Drawing.Point(14, 8);
            this.prependGb.Name = "prependGb";
            this.prependGb.Size = new System.Drawing.Size(344, 153);
            this.prependGb.TabIndex = 79;
            this.prependGb.TabStop = false;
            this.prependGb.Text = "Select PDF (File Record)";
            // 
            // pdfPrependRecBrowser
            // 
            this.pdfPrependRecBrowser.AllWhite = false;
            this.pdfPrependRecBrowser.Location = new System.Drawing.Point(13, 31);
            this.pdfPrependRecBrowser.Name = "pdfPrependRecBrowser";
            this.pdfPrependRecBrowser.Size = new System.Drawing.Size(194, 22);
            this.pdfPrependRecBrowser.TabIndex = 35;
            // 
            // prependUseAllCb
            // 
            this.prependUseAllCb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prependUseAllCb.Location = new System.Drawing.Point(13, 59);
            this.prependUseAllCb.Name = "prependUseAllCb";
            this.prependUseAllCb.Size = new System.Drawing.Size(185, 24);
            this.prependUseAllCb.TabIndex = 40;
            this.prependUseAllCb.Text = "Use all pages";
            this.prependUseAllCb.UseVisualStyleBackColor = true;
            // 
            // prependEndPageField
            // 
            this.prependEndPageField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.prependEndPageField.BackColor = System.Drawing.Color.White;
            this.prependEndPageField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.prependEndPageField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prependEndPageField.Location = new System.Drawing.Point(175, 103);
            this.prependEndPageField.Margin = new System.Windows.Forms.Padding(4);
            this.prependEndPageField.Name = "prependEndPageField";
            this.prependEndPageField.Size = new System.Drawing.Size(154, 23);
            this.prependEndPageField.TabIndex = 50;
            this.prependEndPageField.VariableSpace = null;
            // 
            // prependStartPageField
            // 
            this.prependStartPageField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.prependStartPageField.BackColor = System.Drawing.Color.White;
            this.prependStartPageField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.prependStartPageField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prependStartPageField.Location = new System.Drawing.Point(13, 103);
            this.prependStartPageField.Margin = new System.Windows.Forms.Padding(4);
            this.prependStartPageField.Name = "prependStartPageField";
            this.prependStartPageField.Size = new System.Drawing.Size(154, 23);
            this.prependStartPageField.TabIndex = 45;
            this.prependStartPageField.VariableSpace = null;
            // 
            // designPdfTab
            // 
            this.designPdfTab.Controls.Add(this.groupBox1);
            this.designPdfTab.Controls.Add(this.layoutSettingsGb);
            this.designPdfTab.Controls.Add(this.manualPageLayoutRb);
            this.designPdfTab.Controls.Add(this.selectPageLayoutRb);
            this.designPdfTab.Controls.Add(this.pageLayoutGb);
            this.designPdfTab.Controls.Add(this.manualPageLayoutGb);
            this.designPdfTab.Location = new System.Drawing.Point(4, 22);
            this.designPdfTab.Name = "designPdfTab";
            this.designPdfTab.Padding = new System.Windows.Forms.Padding(3);
            this.designPdfTab.Size = new System.Drawing.Size(647, 517);
            this.designPdfTab.TabIndex = 1;
            this.designPdfTab.Text = "Design PDF";
            this.designPdfTab.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.previewBtn);
            this.groupBox1.Controls.Add(this.editHtmlButton);
            this.groupBox1.Controls.Add(this.signatureLabel);
            this.groupBox1.Controls.Add(this.signatureField);
            this.groupBox1.Location = new System.Drawing.Point(14, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(261, 124);
            this.groupBox1.TabIndex = 82;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Design";
            // 
            // previewBtn
            // 
            this.previewBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.previewBtn.Location = new System.Drawing.Point(130, 31);
            this.previewBtn.Name = "previewBtn";
            this.previewBtn.Size = new System.Drawing.Size(111, 23);
            this.previewBtn.TabIndex = 60;
            this.previewBtn.Text = "Preview Layout";
            this.previewBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.previewBtn.UseVisualStyleBackColor = true;
            this.previewBtn.Click += new System.EventHandler(this.previewBtn_Click);
            // 
            // appendPdfTab
            // 
            this.appendPdfTab.Controls.Add(this.appendGb);
            this.appendPdfTab.Location = new System.Drawing.Point(4, 22);
            this.appendPdfTab.Name = "appendPdfTab";
            this.appendPdfTab.Size = new System.Drawing.Size(647, 517);
            this.appendPdfTab.TabIndex = 2;
            this.appendPdfTab.Text = "Append PDF";
            this.appendPdfTab.UseVisualStyleBackColor = true;
            // 
            // appendGb
            // 
            this.appendGb.Controls.Add(this.pdfAppendRecBrowser);
            this.appendGb.Controls.Add(this.appendUseAllCb);
            this.appendGb.Controls.Add(this.appendStartPageLabel);
            this.appendGb.Controls.Add(this.appendEndPageField);
            this.appendGb.Controls.Add(this.appendEndPageLabel);
            this.appendGb.Controls.Add(this.appendStartPageField);
            this.appendGb.Location = new System.Drawing.Point(14, 8);
            this.appendGb.Name = "appendGb";
            this.appendGb.Size = new System.Drawing.Size(344, 153);
            this.appendGb.TabIndex = 80;
            this.appendGb.TabStop = false;
            this.appendGb.Text = "Select PDF (File Record)";
            // 
            // appendUseAllCb
            // 
            this.appendUseAllCb.Location = new System.Drawing.Point(13, 59);
            this.appendUseAllCb.Name = "appendUseAllCb";
            this.appendUseAllCb.Size = new System.Drawing.Size(185, 24);
            this.appendUseAllCb.TabIndex = 125;
            this.appendUseAllCb.Text = "Use all pages";
            this.appendUseAllCb.UseVisualStyleBackColor = true;
            // 
            // appendEndPageField
            // 
            this.appendEndPageField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.appendEndPageField.BackColor = System.Drawing.Color.White;
            this.appendEndPageField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.appendEndPageField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appendEndPageField.Location = new System.Drawing.Point(175, 103);
            this.appendEndPageField.Margin = new System.Windows.Forms.Padding(4);
            this.appendEndPageField.Name = "appendEndPageField";
            this.appendEndPageField.Size = new System.Drawing.Size(154, 23);
            this.appendEndPageField.TabIndex = 135;
            this.appendEndPageField.VariableSpace = null;
            // 
            // appendStartPageField
            // 
            this.appendStartPageField.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.appendStartPageField.BackColor = System.Drawing.Color.White;
            this.appendStartPageField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.appendStartPageField.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appendStartPageField.Location = new System.Drawing.Point(13, 103);
            this.appendStartPageField.Margin = new System.Windows.Forms.Padding(4);
            this.appendStartPageField.Name = "appendStartPageField";
            this.appendStartPageField.Size = new System.Drawing.Size(154, 23);
            this.appendStartPageField.TabIndex = 130;
            this.appendStartPageField.VariableSpace = null;
            // 
            // enablePrependPdfCb
            // 
            this.enablePrependPdfCb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.enablePrependPdfCb.Location = new System.Drawing.Point(112, 42);
            this.enablePrependPdfCb.Name = "enablePrependPdfCb";
            this.enablePrependPdfCb.Size = new System.Drawing.Size(75, 17);
            this.enablePrependPdfCb.TabIndex = 25;
            this.enablePrependPdfCb.Text = "Prepend";
            this.enablePrependPdfCb.UseVisualStyleBackColor = true;
            // 
            // operationsGb
            // 
            this.operationsGb.Controls.Add(this.fileNameField);
            this.operationsGb.Controls.Add(this.mergeRb);
            this.operationsGb.Controls.Add(this.designAndRb);
            this.operationsGb.Controls.Add(this.fileNameLabel);
            this.operationsGb.Controls.Add(this.designRb);
            this.operationsGb.Controls.Add(this.enableAppendPdfCb);
            this.operationsGb.Controls.Add(this.enablePrependPdfCb);
            this.operationsGb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.operationsGb.Location = new System.Drawing.Point(11, 3);
            this.operationsGb.Name = "operationsGb";
            this.operationsGb.Size = new System.Drawing.Size(651, 72);
            this.operationsGb.TabIndex = 77;
            this.operationsGb.TabStop = false;
            this.operationsGb.Text = "Operation / Output";
            // 
            // mergeRb
            // 
            this.mergeRb.AutoSize = true;
            this.mergeRb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mergeRb.Location = new System.Drawing.Point(112, 19);
            this.mergeRb.Name = "mergeRb";
            this.mergeRb.Size = new System.Drawing.Size(55, 17);
            this.mergeRb.TabIndex = 20;
            this.mergeRb.TabStop = true;
            this.mergeRb.Text = "Merge";
            this.mergeRb.UseVisualStyleBackColor = true;
            // 
            // designAndRb
            // 
            this.designAndRb.AutoSize = true;
            this.designAndRb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.designAndRb.Location = new System.Drawing.Point(18, 42);
            this.designAndRb.Name = "designAndRb";
            this.designAndRb.Size = new System.Drawing.Size(88, 17);
            this.designAndRb.TabIndex = 15;
            this.designAndRb.TabStop = true;
            this.designAndRb.Text = "Design and...";
            this.designAndRb.UseVisualStyleBackColor = true;
            // 
            // designRb
            // 
            this.designRb.AutoSize = true;
            this.designRb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.designRb.Location = new System.Drawing.Point(18, 19);
            this.designRb.Name = "designRb";
            this.designRb.Size = new System.Drawing.Size(58, 17);
            this.designRb.TabIndex = 10;
            this.designRb.TabStop = true;
            this.designRb.Text = "Design";
            this.designRb.UseVisualStyleBackColor = true;
            // 
            // Html2PdfTaskEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.operationsGb);
            this.Controls.Add(this.tabControl1);
            this.Name = "Html2PdfTaskEditor";
            this.Size = new System.Drawing.Size(678, 627);
            this.Load += new System.EventHandler(this.Html2PdfTaskEditor_Load);
            this.layoutSettingsGb.ResumeLayout(false);
            this.layoutSettingsGb.PerformLayout();
            this.pageLayoutGb.ResumeLayout(false);
            this.pageLayoutGb.PerformLayout();
            this.manualPageLayoutGb.ResumeLayout(false);
            this.manualPageLayoutGb.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.prependPdfTab.ResumeLayout(false);
            this.prependGb.ResumeLayout(false);
            this.prependGb.PerformLayout();
            this.designPdfTab.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.appendPdfTab.ResumeLayout(false);
            this.appendGb.ResumeLayout(false);
            this.appendGb.PerformLayout();
            this.operationsGb.ResumeLayout(false);
            this.operationsGb.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ElbeRix.Controls.TypeControls.ScriptControl appendEndPageField;
        private System.Windows.Forms.Label appendEndPageLabel;
        private System.Windows.Forms.GroupBox appendGb;
        private System.Windows.Forms.TabPage appendPdfTab;
        private ElbeRix.Controls.TypeControls.ScriptControl appendStartPageField;
        private System.Windows.Forms.Label appendStartPageLabel;
        private System.Windows.Forms.CheckBox appendUseAllCb;
        private System.Windows.Forms.RadioButton designAndRb;
        private System.Windows.Forms.TabPage designPdfTab;
        private System.Windows.Forms.RadioButton designRb;
        private System.Windows.Forms.Button editHtmlButton;
        private System.Windows.Forms.CheckBox enableAppendPdfCb;
        private System.Windows.Forms.CheckBox enablePrependPdfCb;
        private ElbeRix.Controls.TypeControls.ScriptControl fileNameField;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox layoutSettingsGb;
        private System.Windows.Forms.GroupBox manualPageLayoutGb;
        private System.Windows.Forms.RadioButton manualPageLayoutRb;
        private ElbeRix.Controls.TypeControls.ScriptControl manualXSizeField;
        private System.Windows.Forms.Label manualXSizeFieldLabel;
        private ElbeRix.Controls.TypeControls.ScriptControl manualYSizeField;
        private System.Windows.Forms.Label manualYSizeFieldLabel;
        private ElbeRix.Controls.TypeControls.ScriptControl marginBottomField;
        private System.Windows.Forms.Label marginBottomLabel;
        private ElbeRix.Controls.TypeControls.ScriptControl marginLeftField;
        private System.Windows.Forms.Label marginLeftLabel;
        private ElbeRix.Controls.TypeControls.ScriptControl marginRightField;
        private System.Windows.Forms.Label marginRightLabel;
        private ElbeRix.Controls.TypeControls.ScriptControl marginTopField;
        private System.Windows.Forms.Label marginTopLabel;
        private System.Windows.Forms.RadioButton mergeRb;
        private System.Windows.Forms.GroupBox operationsGb;
        private System.Windows.Forms.GroupBox pageLayoutGb;
        private System.Windows.Forms.ComboBox pageOrientationCb;
        private System.Windows.Forms.Label pageOrientationLabel;
        private System.Windows.Forms.ComboBox pageSizeComboBox;
        private System.Windows.Forms.Label pageSizeLabel;
        private ElbeRix.Controls.Variable.VariableBrowserControl pdfAppendRecBrowser;
        private ElbeRix.Controls.Variable.VariableBrowserControl pdfPrependRecBrowser;
        private ElbeRix.Controls.TypeControls.ScriptControl prependEndPageField;
        private System.Windows.Forms.Label prependEndPageLabel;
        private System.Windows.Forms.GroupBox prependGb;
        private System.Windows.Forms.TabPage prependPdfTab;
        private ElbeRix.Controls.TypeControls.ScriptControl prependStartPageField;
        private System.Windows.Forms.Label prependStartPageLabel;
        private System.Windows.Forms.CheckBox prependUseAllCb;
        private System.Windows.Forms.Button previewBtn;
        private System.Windows.Forms.RadioButton selectPageLayoutRb;
        private ElbeRix.Controls.TypeControls.ScriptControl signatureField;
        private System.Windows.Forms.Label signatureLabel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
