/*
 * Wraps a borderless text box that edits a template string, colours it by whether its brace
 * references resolve, and forwards edits to the callback set by Bind. SetValue loads a value
 * without reporting it by raising a flag that the TextChanged handler reads before invoking the
 * callback. The colour is worked out only on text changes, using whatever VariableSpace holds at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.TypeControls
{
    /// <summary>
    /// Edits a template string (text with {variable} references) against a variable space.
    /// References the space cannot resolve turn the text red. Each change calls the bound callback
    /// with the text and true (a script).
    /// </summary>
    public class ScriptControl : UserControl, ITypeControl
    {
        /// <summary>
        /// Matches any brace pair whose content has no braces of its own; AllReferencesResolve
        /// narrows the content further.
        /// </summary>
        private static readonly Regex Reference = new Regex(@"\{([^{}]+)\}", RegexOptions.Compiled);
        private Action<object, bool> valueChanged;
        private bool silent;

        public ScriptControl()
        {
            CodeEditor = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 8.25f) };
            // Recolouring always runs, but the callback is skipped while SetValue is loading a
            // value; the true argument marks the value as a script.
            CodeEditor.TextChanged += (s, e) =>
            {
                CodeEditor.ForeColor = AllReferencesResolve(CodeEditor.Text) ? SystemColors.WindowText : Color.Red;
                if (!silent)
                {
                    valueChanged?.Invoke(CodeEditor.Text, true);
                }
            };
            Controls.Add(CodeEditor);
            BackColor = Color.White;
            Padding = new Padding(3, 4, 3, 2);
            Height = 22;
        }

        /// <summary>The text box holding the template string.</summary>
        [Browsable(false)]
        public TextBox CodeEditor { get; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IVariableSpace VariableSpace { get; set; }

        public Control Instance => this;

        public string Value => CodeEditor.Text;

        public void Bind(IVariableSpace variableSpace, Action<object, bool> valueChanged)
        {
            VariableSpace = variableSpace;
            this.valueChanged = valueChanged;
        }

        public void SetValue(object currentValue, bool silent)
        {
            // The flag is cleared in finally, so an exception from the text setter cannot leave
            // later user edits unreported.
            this.silent = silent;
            try
            {
                CodeEditor.Text = currentValue?.ToString() ?? string.Empty;
            }
            finally
            {
                this.silent = false;
            }
        }

        public void SetFocus()
        {
            CodeEditor.Focus();
        }

        private bool AllReferencesResolve(string text)
        {
            // No space means there is nothing to check against.
            if (VariableSpace == null)
            {
                return true;
            }
            return Reference.Matches(text).Cast<Match>().All(m =>
            {
                // Content is trimmed, so "{ a.b }" is checked as the path a.b; content such as "{x
                // + 1}" fails the plain-path test and counts as resolving, so only a plain path
                // that CanResolve rejects turns the text red.
                var name = m.Groups[1].Value.Trim();
                // Only plain paths (a, a.b) are checked; expressions are left to the compiler.
                if (!Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)*$"))
                {
                    return true;
                }
                return VariableSpace.CanResolve(new VariableUsage(WorkflowVariable.VariableType.Unknown, name.Split(VariableUsage.PathSeparator)));
            });
        }
    }
}
