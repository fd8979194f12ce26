using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Controls.Assignment
{
    /// <summary>One assignment "target = expression": a variable name box and a template string box.</summary>
    public class AssignmentRowEditorControl : UserControl
    {
        private readonly TextBox targetBox;
        private readonly ScriptControl expressionBox;
        private TemplateString rvalue;

        public AssignmentRowEditorControl()
        {
            targetBox = new TextBox { Dock = DockStyle.Left, Width = 150, Font = new Font("Segoe UI", 8.25f) };
            targetBox.TextChanged += (s, e) => targetBox.ForeColor = targetBox.TextLength == 0 || WorkflowVariable.IsValidName(targetBox.Text) ? SystemColors.WindowText : Color.Red;
            var equals = new Label { Text = "=", Dock = DockStyle.Left, Width = 20, TextAlign = ContentAlignment.MiddleCenter };
            expressionBox = new ScriptControl { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            Controls.Add(expressionBox);
            Controls.Add(equals);
            Controls.Add(targetBox);
            Height = 24;
        }

        /// <summary>Name of the variable assigned to.</summary>
        public string Lvalue
        {
            get { return targetBox.Text; }
            set { targetBox.Text = value ?? string.Empty; }
        }

        /// <summary>The expression; an unedited expression comes back as the instance that was set.</summary>
        public TemplateString Rvalue
        {
            get
            {
                if (rvalue != null && rvalue.ToString() == expressionBox.Value)
                {
                    return rvalue;
                }
                return new TemplateString(expressionBox.Value);
            }
            set
            {
                rvalue = value;
                expressionBox.SetValue(value?.ToString() ?? string.Empty, true);
            }
        }

        public void SetVariableSpace(IVariableSpace variableSpace)
        {
            expressionBox.VariableSpace = variableSpace;
        }

        public void FocusTargetTextBox()
        {
            targetBox.Focus();
            targetBox.SelectAll();
        }
    }
}
