/*
 * Collects the settings for a new workflow, which the caller reads through the Selected properties
 * and GetTitleText after the dialog closes. The type drop-down shows TypeNames, and its selected
 * index picks the matching entry of Types. Choosing a type switches the input and output
 * drop-downs on only for a machine workflow. While they are off, their properties report None
 * whatever they show. OK closes the dialog without checks, so an empty title comes back as an
 * empty string.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Interfaces;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>
    /// Asks for what a new workflow is made from: its title, kind (user, machine or fragment), the
    /// predefined input and output of a machine workflow, and its icon and background colour.
    /// </summary>
    public class NewWorkflowForm : Form, IRealignableForm
    {
        /// <summary>
        /// Parallel to TypeNames: the name at index i stands for the type at index i, so both
        /// arrays must keep the same order and length.
        /// </summary>
        private static readonly ServerObjectType[] Types = { ServerObjectType.Workflow, ServerObjectType.Machine, ServerObjectType.Fragment };
        private static readonly string[] TypeNames = { "User workflow", "Machine workflow", "Workflow fragment" };

        private readonly TextBox titleTextBox = new TextBox { Location = new Point(120, 12), Size = new Size(260, 23) };
        private readonly ComboBox typeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 42), Size = new Size(260, 23) };
        private readonly ComboBox inputComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 72), Size = new Size(260, 23) };
        private readonly ComboBox outputComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 102), Size = new Size(260, 23) };
        private readonly TextBox iconTextBox = new TextBox { Location = new Point(120, 132), Size = new Size(260, 23) };
        /// <summary>
        /// The colour is an index from 0 to 20, returned as BackgroundColorIndex.
        /// </summary>
        private readonly NumericUpDown colorUpDown = new NumericUpDown { Location = new Point(120, 162), Size = new Size(80, 23), Minimum = 0, Maximum = 20 };

        public NewWorkflowForm()
        {
            Text = "New workflow";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(392, 232);
            // The row tops match the Y positions already set on the controls; AddRow uses the top
            // only to place the label, 3 pixels lower.
            AddRow("Title:", titleTextBox, 12);
            AddRow("Type:", typeComboBox, 42);
            AddRow("Input:", inputComboBox, 72);
            AddRow("Output:", outputComboBox, 102);
            AddRow("Icon:", iconTextBox, 132);
            AddRow("Background:", colorUpDown, 162);
            typeComboBox.Items.AddRange(TypeNames);
            // Selected before the handler is attached, so the first type is a user workflow.
            // UpdateMachineOptions is then called explicitly at the end of the constructor.
            typeComboBox.SelectedIndex = 0;
            // Enum.GetValues lists one entry per named member, so members sharing a value would
            // repeat; Distinct keeps one of each.
            inputComboBox.DataSource = Enum.GetValues(typeof(SharedPredefinedWorkflowInput)).Cast<SharedPredefinedWorkflowInput>().Distinct().ToList();
            outputComboBox.DataSource = Enum.GetValues(typeof(SharedWorkflowOutputType)).Cast<SharedWorkflowOutputType>().Distinct().ToList();
            typeComboBox.SelectedIndexChanged += (s, e) => UpdateMachineOptions();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(224, 196), Size = new Size(75, 26) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(305, 196), Size = new Size(75, 26) };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            UpdateMachineOptions();
        }

        /// <summary>
        /// Math.Max maps a missing selection (-1) to the first type instead of indexing out of
        /// range.
        /// </summary>
        public ServerObjectType SelectedServerObjectType => Types[Math.Max(0, typeComboBox.SelectedIndex)];

        /// <summary>
        /// For example, a machine workflow with an input chosen returns that input, while a user
        /// workflow returns None even if the drop-down shows something else.
        /// </summary>
        public SharedPredefinedWorkflowInput SelectedWorkflowInput =>
            inputComboBox.Enabled && inputComboBox.SelectedItem is SharedPredefinedWorkflowInput input ? input : SharedPredefinedWorkflowInput.None;

        public SharedWorkflowOutputType SelectedWorkflowOutputType =>
            outputComboBox.Enabled && outputComboBox.SelectedItem is SharedWorkflowOutputType output ? output : SharedWorkflowOutputType.None;

        public string SelectedIconString => iconTextBox.Text.Trim();

        public int BackgroundColorIndex => (int)colorUpDown.Value;

        public string GetTitleText() => titleTextBox.Text.Trim();

        /// <summary>Placed in the middle of the working area.</summary>
        public Point FormLocationPoint() => Point.Empty;

        /// <summary>
        /// The control keeps the Location it was given; only the label is placed here.
        /// </summary>
        private void AddRow(string label, Control control, int top)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            Controls.Add(control);
        }

        /// <summary>Predefined input and output apply to machine workflows only.</summary>
        private void UpdateMachineOptions()
        {
            var machine = SelectedServerObjectType == ServerObjectType.Machine;
            inputComboBox.Enabled = machine;
            outputComboBox.Enabled = machine;
        }
    }
}
