/*
 * Feeds a property grid with SapProperty rows, each shown as a code editor whose text is written
 * straight back into the property's Value. Callers fill the list with Add and Remove and may set a
 * variable scope. AllItems wraps each stored property in a fresh Item on every enumeration,
 * passing along the variable space and the current Scope. Each Item's CreateControl uses that
 * scope for template tokenizing, so Scope must be set before the controls are built to have any
 * effect.
 */
using ElbeRix.Flow.Connector.SAP.Metadata;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Controls.PropertyGrid;
using System.Collections.Generic;
using System.Drawing;
using ElbeRix.Flow.Designer.CodeEditor;
using System.Windows.Forms;
using System.Linq;

namespace ElbeRix.Flow.Connector.UI.SAP
{
    public class SapPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly IVariableSpace variableSpace;

        private readonly List<SapProperty> propertyList = new List<SapProperty>();

        public SapPropertyGridAdapter(IVariableSpace variableSpace, bool isStructure)
        {
            this.variableSpace = variableSpace;
            IsStructure = isStructure;
        }

        public bool IsStructure { get; private set; }

        public void Add(SapProperty property)
        {
            propertyList.Add(property);
        }

        public void Remove(string propertyName)
        {
            // Only the first property with a matching name is removed; any duplicates stay in the
            // list.
            propertyList.Remove(propertyList.FirstOrDefault(property => property.Name == propertyName));
        }

        public void SetScope(string scopePath)
        {
            // A null path clears the scope; otherwise the path is split on
            // VariableUsage.PathSeparator into segments, with the variable type left Unknown.
            Scope = scopePath == null ? null : new VariableUsage(WorkflowVariable.VariableType.Unknown, scopePath.Split(VariableUsage.PathSeparator));
        }

        public void SetScope(VariableUsage scope)
        {
            Scope = scope;
        }

        public VariableUsage Scope { get; private set; }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            // Items are created lazily on each enumeration, so later Add, Remove or SetScope calls
            // show up the next time the grid enumerates.
            get { return propertyList.Select(i => new Item(i, variableSpace, Scope)); }
        }

        public class Item : IPropertyGridItem
        {
            private readonly IVariableSpace variableSpace;
            private readonly VariableUsage scope;

            public bool IsValid { get; set; } = true;

            public Item(SapProperty property, IVariableSpace variableSpace, VariableUsage scope = null)
            {
                Property = property;
                this.variableSpace = variableSpace;
                this.scope = scope;
            }

            public SapProperty Property { get; private set; }

            public string Name { get { return Property.Name; } }

            public string Category
            {
                get { return ""; }
            }

            Image IPropertyGridItem.Image
            {
                get { return ScriptEditorIcons.FlowScriptIcon; }
            }

            public string Value
            {
                get { return Property.Value; }
                set { Property.Value = value; }
            }

            public bool ShowName
            {
                get { return true; }
            }

            public bool ReadOnly { get; set; }

            public bool FullWidth { get; }

            // The grid disables the editor of a row that cannot be enabled, so the values can be typed only with this set.
            public bool CanBeEnabled { get; set; } = true;

            public string ToolTipText
            {
                get { return null; }
            }

            public Control CreateControl()
            {
                var s = scope;
                // A scope that the variable space cannot resolve is dropped, so the tokenizer gets
                // null instead of an unresolvable scope.
                if (scope != null && !variableSpace.CanResolve(scope))
                {
                    s = null;
                }
                // Value must not be null here, since the ToString call on it would throw
                // NullReferenceException.
                var editor = new CodeEditorControl
                {
                    HasBorder = false,
                    Text = Property.Value.ToString(),
                    Tokenizer = new TemplateStringTokenizer(variableSpace, s, false),
                    Font = new System.Drawing.Font("Courier New", 10),
                };
                editor.TextInserted += (_, e) =>
                {
                    // Typing an opening brace inserts the closing brace, steps SelectionStart back
                    // by one so the caret sits between the two, and then opens autocomplete.
                    if (e.Text == "{")
                    {
                        editor.Insert("}");
                        editor.SelectionStart -= 1;

                        editor.ShowAutocomplete();
                    }
                };
                editor.TextChanged += (c, e) =>
                {
                    // Every edit writes the whole editor text to the property, so the value tracks
                    // the control without a separate commit step.
                    Property.Value = editor.Text;
                };
                return editor;
            }

            public IAmazingPropertyGridAdapter SubAdapter { get; }

            public IEnumerable<IPropertyGridItem> Children { get; }
        }
    }
}
