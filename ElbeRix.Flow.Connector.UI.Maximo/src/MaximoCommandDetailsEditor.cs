/*
 * Edits one MaximoCommand: an operation list filled from the service, a property grid of the
 * command's parameters, and sort and AND/OR controls that only apply to query operations. Bind
 * must run first. Selecting an operation, by code or by the user, replaces Command with a new
 * MaximoCommand, carries over parameter values whose names match, and rebuilds the sort column
 * list. The sort and condition handlers write straight into the current Command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Maximo;
using ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Linq;
using ElbeRix.Controls.PropertyGrid;
using System.Drawing;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    public class MaximoCommandDetailsEditor : UserControl
    {
        /// <summary>
        /// Kept from Bind so each operation change can build a new MaximoCommand against it.
        /// </summary>
        private MaximoServiceWrapper service;
        private IVariableSpace variableSpace;

        private System.ComponentModel.IContainer components = null;
        private ComboBox operationsCombo;
        private Label orderByLabel;
        private ComboBox orderByCombo;
        private CheckBox orderIsAscendingCheckBox;
        private ComboBox conditionRelationCombo;
        private AmazingPropertyGrid propertyGrid;

        public MaximoCommandDetailsEditor()
        {
            this.InitializeComponent();
        }

        public void Bind(MaximoServiceWrapper service, MaximoCommand commandOrNull, IVariableSpace variableSpace)
        {
            this.service = service;
            this.variableSpace = variableSpace;

            this.operationsCombo.Items.Clear();
            this.operationsCombo.Items.AddRange(service.OperationNames.Cast<object>().ToArray());

            // Selecting the first operation runs operationsCombo_SelectedIndexChanged, which
            // creates the command and fills the sort list.
            if (commandOrNull == null)
            {
                this.operationsCombo.SelectedIndex = 0;
            }
            else
            {
                // Selecting the name first lets the operation handler fill the sort column list.
                // The command that handler builds is then replaced by the given one, so the saved
                // command and its values stay in use.
                this.operationsCombo.SelectedItem = commandOrNull.Name;
                this.Command = commandOrNull;
                this.propertyGrid.PropertyGridAdapter = new MaximoCommandPropertyGridAdapter(commandOrNull, variableSpace);

                if (string.IsNullOrEmpty(this.Command.OrderByColumn))
                {
                    // Index 0 is "<No Sorting>", which the sort handler turns into a null
                    // OrderByColumn.
                    this.orderByCombo.SelectedIndex = 0;
                }
                else
                {
                    this.orderByCombo.SelectedItem = this.Command.OrderByColumn;
                }

                this.orderIsAscendingCheckBox.Checked = this.Command.OrderIsAscending;
                this.conditionRelationCombo.SelectedIndex = this.Command.UseOrConditions == false ? 0 : 1;
            }
        }

        /// <summary>
        /// Snapshots parameter values by name so they survive an operation switch. Returns an empty
        /// map when no command exists yet; a duplicate parameter name makes ToDictionary throw.
        /// </summary>
        public Dictionary<string, string> ReadParameterMemory()
        {
            if (Command == null)
            { 
                return new Dictionary<string, string>();
            }

            return Command.Parameters.ToDictionary(p => p.Name, p => p.Value);
        }

        /// <summary>
        /// Copies remembered values onto parameters with the same name, and the others keep the new
        /// command's values. For example, memory {A:"1", B:"2"} applied to parameters B and C sets
        /// B to "2" and leaves C unchanged.
        /// </summary>
        public void RestoreParametersFromMemory(Dictionary<string, string> memory)
        {
            foreach (var param in this.Command.Parameters.Where(param => memory.ContainsKey(param.Name)))
            {
                param.Value = memory[param.Name];
            }

            this.propertyGrid.PropertyGridAdapter = new MaximoCommandPropertyGridAdapter(this.Command, this.variableSpace);
        }

        private void operationsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var parameterMemory = this.ReadParameterMemory();

            var name = this.operationsCombo.SelectedItem.ToString();
            this.Command = new MaximoCommand(this.service, name);
            this.RestoreParametersFromMemory(parameterMemory);

            this.propertyGrid.PropertyGridAdapter = new MaximoCommandPropertyGridAdapter(this.Command, this.variableSpace);

            // "<No Sorting>" always sits at index 0, ahead of the parameter names.
            this.orderByCombo.Items.Clear();
            this.orderByCombo.Items.Add("<No Sorting>");
            this.orderByLabel.Enabled = this.orderByCombo.Enabled = this.orderIsAscendingCheckBox.Enabled = this.Command.Operation.IsQuery;
            if (this.Command.Operation.IsQuery)
            {
                this.orderByCombo.Items.AddRange(this.Command.Parameters.Select(p => p.Name).Cast<object>().ToArray());
            }

            this.conditionRelationCombo.Visible = this.Command.Operation.IsQuery;
        }

        public MaximoCommand Command
        {
            get;
            private set;
        }

        private void orderByCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 (nothing selected) and index 0 ("<No Sorting>") both clear the sort column.
            this.Command.OrderByColumn = orderByCombo.SelectedIndex < 1 ? null : orderByCombo.SelectedItem.ToString();
        }

        private void orderIsAscendingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Command.OrderIsAscending = this.orderIsAscendingCheckBox.Checked;
        }

        private void conditionRelationCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Command.UseOrConditions = this.conditionRelationCombo.SelectedIndex == 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls and wires the handlers. The AND entry must stay
        /// first and OR second, because Bind and the condition handler map index 0 and 1 to them.
        /// </summary>
        private void InitializeComponent()
        {
            this.operationsCombo = new ComboBox();
            this.orderByLabel = new Label();
            this.orderByCombo = new ComboBox();
            this.orderIsAscendingCheckBox = new CheckBox();
            this.conditionRelationCombo = new ComboBox();
            this.propertyGrid = new AmazingPropertyGrid();
            this.SuspendLayout();
            // 
            // operationsCombo
            // 
            this.operationsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.operationsCombo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.operationsCombo.FormattingEnabled = true;
            this.operationsCombo.Location = new Point(0, 0);
            this.operationsCombo.Name = "operationsCombo";
            this.operationsCombo.Size = new Size(145, 21);
            this.operationsCombo.TabIndex = 0;
            this.operationsCombo.SelectedIndexChanged += new EventHandler(this.operationsCombo_SelectedIndexChanged);
            // 
            // orderByLabel
            // 
            this.orderByLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.orderByLabel.AutoSize = true;
            this.orderByLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.orderByLabel.Location = new Point(374, 233);
            this.orderByLabel.Name = "orderByLabel";
            this.orderByLabel.Size = new Size(95, 13);
            this.orderByLabel.TabIndex = 2;
            this.orderByLabel.Text = "Order Results by:";
            // 
            // orderByCombo
            // 
            this.orderByCombo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.orderByCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.orderByCombo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.orderByCombo.FormattingEnabled = true;
            this.orderByCombo.Location = new Point(475, 230);
            this.orderByCombo.Name = "orderByCombo";
            this.orderByCombo.Size = new Size(156, 21);
            this.orderByCombo.TabIndex = 3;
            this.orderByCombo.SelectedIndexChanged += new EventHandler(this.orderByCombo_SelectedIndexChanged);
            // 
            // orderIsAscendingCheckBox
            // 
            this.orderIsAscendingCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.orderIsAscendingCheckBox.AutoSize = true;
            this.orderIsAscendingCheckBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.orderIsAscendingCheckBox.Location = new Point(637, 232);
            this.orderIsAscendingCheckBox.Name = "orderIsAscendingCheckBox";
            this.orderIsAscendingCheckBox.Size = new Size(80, 17);
            this.orderIsAscendingCheckBox.TabIndex = 4;
            this.orderIsAscendingCheckBox.Text = "Ascending";
            this.orderIsAscendingCheckBox.UseVisualStyleBackColor = true;
            this.orderIsAscendingCheckBox.CheckedChanged += new EventHandler(this.orderIsAscendingCheckBox_CheckedChanged);
            // 
            // conditionRelationCombo
            // 
            this.conditionRelationCombo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.conditionRelationCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.conditionRelationCombo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.conditionRelationCombo.FormattingEnabled = true;
            this.conditionRelationCombo.Items.AddRange(new object[] {
            "All Conditions (AND)",
            "Any Condition (OR)"});
            this.conditionRelationCombo.Location = new Point(0, 229);
            this.conditionRelationCombo.Name = "conditionRelationCombo";
            this.conditionRelationCombo.Size = new Size(153, 21);
            this.conditionRelationCombo.TabIndex = 5;
            this.conditionRelationCombo.SelectedIndexChanged += new EventHandler(this.conditionRelationCombo_SelectedIndexChanged);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.propertyGrid.AutoScroll = true;
            this.propertyGrid.BorderStyle = BorderStyle.FixedSingle;
            this.propertyGrid.FlowDirection = FlowDirection.TopDown;
            this.propertyGrid.Location = new Point(0, 28);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertyGridAdapter = null;
            this.propertyGrid.Size = new Size(714, 195);
            this.propertyGrid.TabIndex = 6;
            this.propertyGrid.WrapContents = false;
            // 
            // MaximoCommandDetailsEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.conditionRelationCombo);
            this.Controls.Add(this.orderIsAscendingCheckBox);
            this.Controls.Add(this.orderByCombo);
            this.Controls.Add(this.orderByLabel);
            this.Controls.Add(this.operationsCombo);
            this.Name = "MaximoCommandDetailsEditor";
            this.Size = new Size(717, 253);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
