using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.Variable
{
    /// <summary>
    /// A text box for the name of a variable to create. The type of that variable shows as a small
    /// tag at the right; a name that is not a valid variable name is shown red. Concealed hides the
    /// name (the step makes no variable).
    /// </summary>
    public class VariableNameTextBox : UserControl
    {
        private readonly TextBox textBox;
        private readonly Label typeLabel;
        private WorkflowVariable.VariableType variableType = WorkflowVariable.VariableType.Simple;
        private bool concealed;

        public VariableNameTextBox()
        {
            textBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 8.25f) };
            typeLabel = new Label { Dock = DockStyle.Right, Width = 50, TextAlign = ContentAlignment.MiddleRight, ForeColor = Color.Gray, Font = new Font("Segoe UI", 6.75f) };
            textBox.TextChanged += (s, e) =>
            {
                textBox.ForeColor = textBox.TextLength == 0 || WorkflowVariable.IsValidName(textBox.Text) ? SystemColors.WindowText : Color.Red;
                OnTextChanged(e);
            };
            Controls.Add(textBox);
            Controls.Add(typeLabel);
            BackColor = Color.White;
            Padding = new Padding(3, 4, 3, 2);
            Height = 22;
            UpdateTypeLabel();
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? string.Empty; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public new event EventHandler TextChanged
        {
            add { base.TextChanged += value; }
            remove { base.TextChanged -= value; }
        }

        [DefaultValue(WorkflowVariable.VariableType.Simple)]
        public WorkflowVariable.VariableType VariableType
        {
            get { return variableType; }
            set
            {
                variableType = value;
                UpdateTypeLabel();
            }
        }

        /// <summary>A thin border around the box.</summary>
        [DefaultValue(false)]
        public bool HasBorder
        {
            get => BorderStyle == BorderStyle.FixedSingle;
            set => BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
        }

        [DefaultValue(false)]
        public bool Concealed
        {
            get { return concealed; }
            set
            {
                concealed = value;
                textBox.Visible = !value;
                typeLabel.Visible = !value;
            }
        }

        private void UpdateTypeLabel()
        {
            // The type has aliases (File = Record): the label names the meaning, the value's serialized member.
            typeLabel.Text = variableType == WorkflowVariable.VariableType.Unknown ? string.Empty : typeof(WorkflowVariable.VariableType).GetFields()
                .First(f => f.IsDefined(typeof(EnumMemberAttribute), false) && Equals(f.GetValue(null), variableType)).Name.ToLowerInvariant();
        }

        public void SelectAll()
        {
            textBox.SelectAll();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }
    }
}
