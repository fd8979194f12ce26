/*
 * Shows one command parameter as a named grid row with a script icon. It edits the parameter in a
 * code editor that tokenizes text against the variable space. Typing "{" adds a closing "}" and
 * opens autocomplete. Every text change writes the full editor text back to the parameter, so the
 * command follows each edit.
 */
using ElbeRix.Flow.Connector.Maximo;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    internal class MaximoParameterPropertyGridItem : PropertyGridItem
    {
        private readonly IVariableSpace variableSpace;
        private readonly MaximoCommand.Parameter param;

        public MaximoParameterPropertyGridItem(MaximoCommand.Parameter param, IVariableSpace variableSpace)
        {
            this.param = param;
            this.variableSpace = variableSpace;
        }

        public override string Name
        {
            get
            {
                return param.Name;
            }
        }

        public override string Category
        {
            get
            {
                return "Input";
            }
        }

        public override bool ShowName
        {
            get
            {
                return true;
            }
        }

        public override Image Image
        {
            get
            {
                return ScriptEditorIcons.FlowScriptIcon;
            }
        }

        public override Control CreateControl()
        {
            var editor = new CodeEditorControl
            {
                HasBorder = false,
                Text = param.Value,
                Tokenizer = new TemplateStringTokenizer(this.variableSpace, null, false),
                Font = new Font("Courier New", 10f)
            };
            // For example, typing "{" after "id=" gives "id={}", with the caret moved back one
            // place and autocomplete open. Any other inserted text returns early.
            editor.TextInserted += (_, e) =>
            {
                if (e.Text != "{")
                {
                    return;
                }

                editor.Insert("}");
                editor.SelectionStart--;
                editor.ShowAutocomplete();
            };

            // This handler is attached after the initializer sets Text, so building the control
            // does not write to the parameter.
            editor.TextChanged += (e, i) =>
            {
                param.Value = editor.Text;
            };
            return editor;
        }
    }
}
