/*
 * Edits a copy of a script step's configuration. The two-argument Bind stores the variable space
 * and then calls the base Bind, which clones the configuration and calls ShowConfiguration. Every
 * edit in the script box or the result-variable box is written straight into Configuration.
 */
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Edits a script step: the script and the variable its result goes to.</summary>
    public class ScriptEditorForm : ConfigurationEditorForm<ScriptTaskConfiguration>
    {
        private readonly CodeEditorControl scriptEditor = new CodeEditorControl { Dock = DockStyle.Fill, Multiline = true, SupportsFlowScriptPopUp = false, Font = new Font(FontFamily.GenericMonospace, 10) };
        private readonly TextBox targetTextBox = new TextBox { Dock = DockStyle.Top };
        private IVariableSpace variableSpace;

        public ScriptEditorForm()
        {
            ContentPanel.Controls.Add(scriptEditor);
            ContentPanel.Controls.Add(new Label { Text = "Script:", Dock = DockStyle.Top, Height = 20 });
            ContentPanel.Controls.Add(targetTextBox);
            ContentPanel.Controls.Add(new Label { Text = "Result variable:", Dock = DockStyle.Top, Height = 20 });
            // Configuration is null until Bind has run, so edits made before that are not stored.
            scriptEditor.TextChanged += (s, e) => { if (Configuration != null) Configuration.Script = scriptEditor.Text; };
            targetTextBox.TextChanged += (s, e) => { if (Configuration != null) Configuration.TargetVariableName = targetTextBox.Text.Trim(); };
        }

        /// <summary>Edits a copy of the configuration; the script completes the variables of <paramref name="variableSpace"/>.</summary>
        public void Bind(ScriptTaskConfiguration configuration, IVariableSpace variableSpace)
        {
            // Must be set before Bind(configuration), because ShowConfiguration builds the
            // editor's tokenizer from it.
            this.variableSpace = variableSpace;
            Bind(configuration);
        }

        protected override void ShowConfiguration(ScriptTaskConfiguration configuration)
        {
            var script = configuration.Script;
            var target = configuration.TargetVariableName;
            scriptEditor.Tokenizer = new TemplateStringTokenizer(variableSpace, null, true);
            // A null script is shown as empty text. Setting the text can raise the handler above,
            // which then writes the shown text back into the copy.
            scriptEditor.Text = script ?? string.Empty;
            // A TextBox raises TextChanged only when its text changes. When it does, the trimmed
            // target is stored back, so a null target may stay null or become empty.
            targetTextBox.Text = target ?? string.Empty;
        }
    }
}
