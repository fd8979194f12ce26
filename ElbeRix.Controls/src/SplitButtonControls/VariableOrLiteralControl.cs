/*
 * Lets the user give either a variable reference, picked through a variable browser, or literal
 * text; a mode button toggles between them, and only the matching child is visible. Both children
 * stay in place while hidden, so switching keeps the other's content. Callers read IsVariableUsage
 * to decide whether VariableUsage or Literal holds the answer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.SplitButtonControls
{
    /// <summary>
    /// Holds either a variable reference (picked from a variable space) or a literal text; the
    /// mode button switches between the two.
    /// </summary>
    public class VariableOrLiteralControl : UserControl
    {
        private readonly Button modeButton;
        private readonly Variable.VariableBrowserControl browser;
        private readonly TextBox literalBox;

        public VariableOrLiteralControl()
        {
            modeButton = new Button { Dock = DockStyle.Left, Width = 24, FlatStyle = FlatStyle.Flat, TabStop = false, Font = new Font("Segoe UI", 7f, FontStyle.Bold) };
            modeButton.FlatAppearance.BorderSize = 0;
            // A click only flips the mode; neither the variable nor the literal is changed.
            modeButton.Click += (s, e) => SetMode(!IsVariableUsage);
            browser = new Variable.VariableBrowserControl { Dock = DockStyle.Fill, AllWhite = true };
            literalBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, Font = new Font("Segoe UI", 8.25f) };
            Controls.Add(browser);
            Controls.Add(literalBox);
            Controls.Add(modeButton);
            BackColor = Color.White;
            Height = 26;
            SetMode(false);
        }

        public bool IsVariableUsage { get; private set; }

        public VariableUsage VariableUsage => browser.VariableUsage;

        public string Literal => literalBox.Text;

        public void BindVariableReference(IVariableSpace variableSpace, VariableUsage variableUsage)
        {
            browser.Bind(variableSpace, variableUsage);
            SetMode(true);
        }

        public void BindLiteral(IVariableSpace variableSpace, string literal)
        {
            // The browser is bound to the space even in literal mode, so switching to variable
            // mode has variables to offer.
            browser.Bind(variableSpace);
            literalBox.Text = literal ?? string.Empty;
            SetMode(false);
        }

        private void SetMode(bool variable)
        {
            IsVariableUsage = variable;
            // The button shows V for variable and L for literal.
            modeButton.Text = variable ? "V" : "L";
            browser.Visible = variable;
            literalBox.Visible = !variable;
        }
    }
}
