/*
 * Turns a text box red when a {name} or {a.b} reference in its text cannot be resolved in the
 * assigned variable space. The check runs again on every text change and whenever the space is
 * replaced.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.TextBoxControls
{
    /// <summary>A text box for a template string; its references are checked against VariableSpace (red when one does not resolve).</summary>
    public class VariableStringTextBox : TextBox
    {
        private IVariableSpace variableSpace;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IVariableSpace VariableSpace
        {
            get { return variableSpace; }
            set
            {
                variableSpace = value;
                Check();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Check();
        }

        private void Check()
        {
            var ok = true;
            // With no space assigned, every text counts as valid.
            if (variableSpace != null)
            {
                // Only dotted identifier paths in braces match: "{user.name}" passes "user.name",
                // split by VariableUsage.PathSeparator, to CanResolve, while "{ a }" or "{a+1}" do
                // not match and are not checked. One failing reference makes the whole text red.
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(Text, @"\{([A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)*)\}"))
                {
                    ok &= variableSpace.CanResolve(new VariableUsage(WorkflowVariable.VariableType.Unknown, m.Groups[1].Value.Split(VariableUsage.PathSeparator)));
                }
            }
            ForeColor = ok ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
        }
    }
}
