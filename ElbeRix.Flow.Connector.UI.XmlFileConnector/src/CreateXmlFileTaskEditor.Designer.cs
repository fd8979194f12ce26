using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Connector.UI.XmlFileConnector
{
	partial class CreateXmlFileTaskEditor
	{
		private System.ComponentModel.IContainer components;
		private ElbeRix.Controls.KeyValue.KeyValueEditorControl contentsEditor;
		private System.Windows.Forms.Label labelPath;
		private ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl pathEditor;
		private System.Windows.Forms.Label labelRootElementName;
		private System.Windows.Forms.Label labelContents;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelPath;
		private System.Windows.Forms.Panel panelRootElementName;
		private ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl rootElementNameEditor;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateXmlFileTaskEditor));
			ElbeRix.Flow.Designer.CodeEditor.WordTokenizer pathTokenizer = new ElbeRix.Flow.Designer.CodeEditor.WordTokenizer();
			ElbeRix.Flow.Designer.CodeEditor.WordTokenizer rootElementNameTokenizer = new ElbeRix.Flow.Designer.CodeEditor.WordTokenizer();
			this.contentsEditor = new ElbeRix.Controls.KeyValue.KeyValueEditorControl();
			this.labelPath = new System.Windows.Forms.Label();
			this.pathEditor = new ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl();
			this.labelRootElementName = new System.Windows.Forms.Label();
			this.labelContents = new System.Windows.Forms.Label();
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelRootElementName = new System.Windows.Forms.Panel();
			this.rootElementNameEditor = new ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl();
			this.panelPath = new System.Windows.Forms.Panel();
			this.panelTop.SuspendLayout();
			this.panelRootElementName.SuspendLayout();
			this.panelPath.SuspendLayout();
			this.SuspendLayout();
			// 
			// contentsEditor
			// 
			this.contentsEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.contentsEditor.Dictionary = (Dictionary<string, TemplateString>)resources.GetObject("contentsEditor.Dictionary");
			this.contentsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentsEditor.KeyCueText = "ElementName";
			this.contentsEditor.Location = new System.Drawing.Point(9, 88);
			this.contentsEditor.Name = "contentsEditor";
			this.contentsEditor.Size = new System.Drawing.Size(698, 531);
			this.contentsEditor.TabIndex = 1;
			this.contentsEditor.VariableSpace = null;
			// 
			// labelPath
			// 
			this.labelPath.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelPath.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelPath.Location = new System.Drawing.Point(0, 0);
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new System.Drawing.Size(122, 23);
			this.labelPath.TabIndex = 0;
			this.labelPath.Text = "Path:";
			this.labelPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pathEditor
			// 
			this.pathEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pathEditor.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.pathEditor.IsEditable = true;
			this.pathEditor.Location = new System.Drawing.Point(122, 0);
			this.pathEditor.Multiline = false;
			this.pathEditor.Name = "pathEditor";
			this.pathEditor.SelectionEnd = 0;
			this.pathEditor.SelectionLength = 0;
			this.pathEditor.SelectionStart = 0;
			this.pathEditor.Size = new System.Drawing.Size(576, 23);
			this.pathEditor.TabIndex = 0;
			this.pathEditor.Tokenizer = pathTokenizer;
			this.pathEditor.WrapText = false;
			// 
			// labelRootElementName
			// 
			this.labelRootElementName.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelRootElementName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelRootElementName.Location = new System.Drawing.Point(0, 3);
			this.labelRootElementName.Name = "labelRootElementName";
			this.labelRootElementName.Size = new System.Drawing.Size(122, 23);
			this.labelRootElementName.TabIndex = 0;
			this.labelRootElementName.Text = "Root Element Name:";
			this.labelRootElementName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelContents
			// 
			this.labelContents.AutoSize = true;
			this.labelContents.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelContents.Location = new System.Drawing.Point(3, 59);
			this.labelContents.Name = "labelContents";
			this.labelContents.Size = new System.Drawing.Size(57, 13);
			this.labelContents.TabIndex = 0;
			this.labelContents.Text = "Contents:";
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.panelRootElementName);
			this.panelTop.Controls.Add(this.panelPath);
			this.panelTop.Controls.Add(this.labelContents);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(9, 9);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(698, 79);
			this.panelTop.TabIndex = 0;
			// 
			// panelRootElementName
			// 
			this.panelRootElementName.Controls.Add(this.rootElementNameEditor);
			this.panelRootElementName.Controls.Add(this.labelRootElementName);
			this.panelRootElementName.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelRootElementName.Location = new System.Drawing.Point(0, 23);
			this.panelRootElementName.Name = "panelRootElementName";
			this.panelRootElementName.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.panelRootElementName.Size = new System.Drawing.Size(698, 26);
			this.panelRootElementName.TabIndex = 1;
			// 
			// rootElementNameEditor
			// 
			this.rootElementNameEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rootElementNameEditor.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rootElementNameEditor.IsEditable = true;
			this.rootElementNameEditor.Location = new System.Drawing.Point(122, 3);
			this.rootElementNameEditor.Multiline = false;
			this.rootElementNameEditor.Name = "rootElementNameEditor";
			this.rootElementNameEditor.SelectionEnd = 0;
			this.rootElementNameEditor.SelectionLength = 0;
			this.rootElementNameEditor.SelectionStart = 0;
			this.rootElementNameEditor.Size = new System.Drawing.Size(576, 23);
			this.rootElementNameEditor.TabIndex = 1;
			this.rootElementNameEditor.Tokenizer = rootElementNameTokenizer;
			this.rootElementNameEditor.WrapText = false;
			// 
			// panelPath
			// 
			this.panelPath.Controls.Add(this.pathEditor);
			this.panelPath.Controls.Add(this.labelPath);
			this.panelPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPath.Location = new System.Drawing.Point(0, 0);
			this.panelPath.Name = "panelPath";
			this.panelPath.Size = new System.Drawing.Size(698, 23);
			this.panelPath.TabIndex = 0;
			// 
			// CreateXmlFileTaskEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.contentsEditor);
			this.Controls.Add(this.panelTop);
			this.Name = "CreateXmlFileTaskEditor";
			this.Padding = new System.Windows.Forms.Padding(9);
			this.Size = new System.Drawing.Size(716, 628);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelRootElementName.ResumeLayout(false);
			this.panelPath.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
