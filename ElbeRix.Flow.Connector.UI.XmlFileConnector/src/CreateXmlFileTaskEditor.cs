/*
 * Edits a task that creates an XML file from a file name template, a root element name and a
 * dictionary of element names to template values. Bind fills the editors from an existing command
 * element, or seeds one empty entry, and CommandElementContents writes them back as one
 * createXMLFile element. Text changes in either editor and acceptability changes in the contents
 * editor all raise AcceptableChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Connector.UI.XmlFileConnector
{
	public partial class CreateXmlFileTaskEditor : UserControl, IFlowConnectorTaskEditor
	{
		public CreateXmlFileTaskEditor()
		{
			InitializeComponent();
			contentsEditor.AcceptableChanged += (e, s) => OnAcceptableChanged();
			// Typing "{" in the path adds the matching "}" and steps the caret back between the
			// braces before autocomplete opens.
			pathEditor.TextInserted += (_, e) =>
			{
				if (e.Text == "{")
				{
					pathEditor.Insert("}");
					pathEditor.SelectionStart--;
					pathEditor.ShowAutocomplete();
				}
			};
			pathEditor.TextChanged += (e, s) => OnAcceptableChanged();
			rootElementNameEditor.TextChanged += (e, s) => OnAcceptableChanged();
		}

		public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
		{
			contentsEditor.VariableSpace = new WorkflowVariableCollection(variableSpace);
			if (commandElementOrNull != null)
			{
				XNamespace ns = global::ElbeRix.Flow.Connector.XmlFileConnector.XmlFileConnector.Namespace;
				// Children are read without null checks, so an existing command element must
				// contain fileNameTemplate, rootName and elements.
				pathEditor.Text = commandElementOrNull.Element(ns + "fileNameTemplate").Value;
				rootElementNameEditor.Text = commandElementOrNull.Element(ns + "rootName").Value;
				// Each element needs a name attribute, and a repeated name makes ToDictionary
				// throw.
				contentsEditor.Dictionary = commandElementOrNull.Element(ns + "elements").Elements().ToDictionary(e => e.Attribute("name").Value, e => new TemplateString(e.Value, FlowScriptVersion.V2));
			}
			else
			{
				// A new task starts with one entry with an empty key and an empty value, giving
				// the editor a row to fill in.
				contentsEditor.Dictionary = new Dictionary<string, TemplateString>
				{
					{ "", new TemplateString("", FlowScriptVersion.V2) }
				};
			}
			// Replaces the path editor's designer-set word tokenizer with one built from the
			// current variable space.
			pathEditor.Tokenizer = new TemplateStringTokenizer(variableSpace, null, false, null);
			HelpContextChanged?.Invoke(this, string.Empty);
		}

		public IEnumerable<XElement> CommandElementContents
		{
			get
			{
				XNamespace ns = global::ElbeRix.Flow.Connector.XmlFileConnector.XmlFileConnector.Namespace;
				// Each dictionary pair becomes an element child whose key is its name attribute
				// and whose value is its content.
				yield return new XElement(ns + "createXMLFile",
					new XElement(ns + "fileNameTemplate", pathEditor.Text),
					new XElement(ns + "rootName", rootElementNameEditor.Text),
					new XElement(ns + "elements", contentsEditor.Dictionary.Select(pair => new XElement(ns + "element", new XAttribute("name", pair.Key), pair.Value))));
			}
		}

		public bool IsReversible => false;

		public bool IsTrigger => false;

		public bool IsEditable { get; set; }

		public Control Control => this;

		/// <summary>
		/// Empty path or root name text keeps the task unacceptable whatever the contents editor
		/// reports.
		/// </summary>
		public bool IsAcceptable => pathEditor.TextLength > 0 && rootElementNameEditor.TextLength > 0 && contentsEditor.IsAcceptable;

		public event EventHandler<EventArgs> AcceptableChanged;

		public event EventHandler<string> HelpContextChanged;

		public FlowConnectorOutputType RootOutputType => FlowConnectorOutputType.None;

		public event EventHandler<EventArgs> RootOutputTypeChanged;

		private void OnAcceptableChanged() => AcceptableChanged?.Invoke(this, null);

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
