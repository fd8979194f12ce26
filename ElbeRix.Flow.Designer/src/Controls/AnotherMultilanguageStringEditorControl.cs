/*
 * Pairs a code editor with a split button labelled "EN" and holds a DesignerLocalizedString
 * together with a default language code, which must be one of that string's language codes.
 * Outside design mode, the constructor creates a drop-down that takes the control's width each
 * time it opens. It then seeds an English-only string with "en" as the default.
 */
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Util;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls
{
    public class AnotherMultilanguageStringEditorControl : UserControl
    {
        /// <summary>
        /// Created only outside design mode, so it stays null in the designer.
        /// </summary>
        ToolStripDropDown dropDown;
        DesignerLocalizedString multilanguageString;
        string defaultLanguageCode;
        private IContainer components;
        private CodeEditorControl codeEditorControl1;
        private wyDay.Controls.SplitButton splitButton1;

        public AnotherMultilanguageStringEditorControl()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                dropDown = new ToolStripDropDown();
                dropDown.Opening += new CancelEventHandler(dropDown_Opening);
                // This must come before the default code is set, because the DefaultLanguageCode
                // setter reads multilanguageString.Strings and would fail on a null string.
                this.MultilanguageString = new DesignerLocalizedString(new string[] { "en" });
                this.DefaultLanguageCode = "en";
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultLanguageCode
        {
            get { return defaultLanguageCode; }
            // Rejects null and any code absent from the current string. For example, setting "de"
            // while the string holds only "en" throws ArgumentException.
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (!multilanguageString.Strings.Any(s => s.LanguageCode == value))
                    throw new ArgumentException("The given language code is not part of the current MultilanguageString");
                defaultLanguageCode = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignerLocalizedString MultilanguageString
        {
            get { return multilanguageString; }
            set
            {
                // Null is rejected, so the getter returns null only before the first assignment.
                if (value == null) throw new ArgumentNullException("value");
                multilanguageString = value;
            }
        }


        /// <summary>
        /// Matching the width on every opening follows any resize that happened since the last
        /// opening.
        /// </summary>
        void dropDown_Opening(object sender, CancelEventArgs e)
        {
            dropDown.Width = this.Width;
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
            WordTokenizer wordTokenizer = new WordTokenizer();
            codeEditorControl1 = new CodeEditorControl();
            splitButton1 = new wyDay.Controls.SplitButton();
            SuspendLayout();
            // 
            // codeEditorControl1
            // 
            codeEditorControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            codeEditorControl1.Location = new System.Drawing.Point(3, 2);
            codeEditorControl1.Name = "codeEditorControl1";
            codeEditorControl1.SelectionEnd = 0;
            codeEditorControl1.SelectionLength = 0;
            codeEditorControl1.SelectionStart = 0;
            codeEditorControl1.Size = new System.Drawing.Size(228, 23);
            codeEditorControl1.TabIndex = 0;
            codeEditorControl1.Tokenizer = wordTokenizer;
            // 
            // splitButton1
            // 
            splitButton1.AutoSize = true;
            splitButton1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            splitButton1.Location = new System.Drawing.Point(228, 2);
            splitButton1.Name = "splitButton1";
            splitButton1.Size = new System.Drawing.Size(44, 23);
            splitButton1.TabIndex = 1;
            splitButton1.Text = "EN";
            splitButton1.UseVisualStyleBackColor = true;
            // 
            // AnotherMultilanguageStringEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(splitButton1);
            Controls.Add(codeEditorControl1);
            Name = "AnotherMultilanguageStringEditorControl";
            Size = new System.Drawing.Size(275, 28);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
