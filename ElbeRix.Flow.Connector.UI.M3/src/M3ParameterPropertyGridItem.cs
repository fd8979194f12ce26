/*
 * Shows one M3 field as a named, read-only row in a property grid. Its value is edited in a code
 * editor with template-string highlighting and brace autocomplete. Every text change is written
 * straight back into the field's Value, so the field object is shared between the grid and its
 * owner.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Controls.PropertyGrid;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.CodeEditor;
using System.Drawing;

namespace ElbeRix.Flow.Connector.UI.M3
{
    class M3ParameterPropertyGridItem : PropertyGridItem
    {
        private readonly M3Field field;
        private readonly IVariableSpace variableSpace;
        private readonly VariableUsage scope;

        public M3ParameterPropertyGridItem(M3Field field, IVariableSpace variableSpace, VariableUsage scope)
        {
            this.field = field;
            this.variableSpace = variableSpace;
            this.scope = scope;
        }

        public override string Name
        {
            get
            {
                // For description "Qty", name "A&B" and Mandatory true, this yields "Qty [A&&B]*",
                // with & doubled only in the name.
                return $"{this.field.Description} [{this.field.Name.Replace("&", "&&")}]{(this.field.Mandatory ? "*" : "")}";
            }
        }

        public override Image Image
        {
            get
            {
                return ScriptEditorIcons.FlowScriptIcon;
            }
        }

        public override bool ShowName
        {
            get
            {
                return true;
            }
        }

        public override bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        public override IEnumerable<IPropertyGridItem> Children
        {
            get
            {
                yield break;
            }
        }

        public override Control CreateControl()
        {
            VariableUsage usage = scope;

            // A scope that the variable space cannot resolve is dropped, so the tokenizer runs
            // with no usage instead.
            if (scope != null && !variableSpace.CanResolve(scope))
            {
                usage = null;
            }

            var editor = new CodeEditorControl
            {
                HasBorder = false,
                Text = field.Value ?? string.Empty,
                Tokenizer = new TemplateStringTokenizer(variableSpace, usage, false, null),
                Font = new Font("Courier New", 10)
            };
            editor.TextInserted += (_, e) =>
            {
                // Typing { inserts a matching }, moves the caret back between the braces and opens
                // autocomplete; any other insertion does nothing.
                if (e.Text != "{") return;
                editor.Insert("}");
                editor.SelectionStart--;
                editor.ShowAutocomplete();
            };
            editor.TextChanged += (e, f) =>
            {
                field.Value = editor.Text;
            };
            return editor;
        }
    }
}
