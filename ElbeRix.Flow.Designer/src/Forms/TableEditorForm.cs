/*
 * Edits a table creation step. A text box holds the target variable, and a grid is bound directly
 * to the configuration's DataTable, with a bar to add and remove columns by name.
 * ShowConfiguration makes sure a DataTable exists and binds it, and from then on edits to the
 * target and to the grid go straight into the configuration.
 */
using System.Data;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.StepConfiguration;

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Edits a table creation step: the target variable and the table's columns and rows.</summary>
    public class TableEditorForm : ConfigurationEditorForm<TableCreationConfiguration>
    {
        private readonly TextBox targetTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true };
        private readonly TextBox columnTextBox = new TextBox { Width = 200 };
        private readonly Button addColumnButton = new Button { Text = "Add column", AutoSize = true };
        private readonly Button removeColumnButton = new Button { Text = "Remove column", AutoSize = true };

        public TableEditorForm()
        {
            var columnBar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            columnBar.Controls.AddRange(new Control[] { columnTextBox, addColumnButton, removeColumnButton });
            // Controls added later dock first, so from top to bottom the form shows the label, the
            // target box and the column bar, with the grid filling the rest.
            ContentPanel.Controls.Add(grid);
            ContentPanel.Controls.Add(columnBar);
            ContentPanel.Controls.Add(targetTextBox);
            ContentPanel.Controls.Add(new Label { Text = "Target variable:", Dock = DockStyle.Top, Height = 20 });
            // Ignored until a configuration is shown; the target is stored trimmed.
            targetTextBox.TextChanged += (s, e) => { if (Configuration != null) Configuration.Target = targetTextBox.Text.Trim(); };
            addColumnButton.Click += (s, e) =>
            {
                var name = columnTextBox.Text.Trim();
                // Empty and existing names are ignored. New columns are string typed, and the
                // bound grid shows them without rebinding.
                if (name.Length == 0 || Configuration.Data.Columns.Contains(name))
                    return;
                Configuration.Data.Columns.Add(name, typeof(string));
                columnTextBox.Clear();
            };
            removeColumnButton.Click += (s, e) =>
            {
                // The column to remove is the one holding the grid's current cell, found through
                // its bound property name; with no current cell nothing happens.
                var column = grid.CurrentCell?.OwningColumn?.DataPropertyName;
                if (!string.IsNullOrEmpty(column) && Configuration.Data.Columns.Contains(column))
                    Configuration.Data.Columns.Remove(column);
            };
        }

        protected override void ShowConfiguration(TableCreationConfiguration configuration)
        {
            // A step without data gets an empty table named "Table" before binding, so the column
            // buttons always have a table to change.
            if (configuration.Data == null)
                configuration.Data = new DataTable("Table");
            targetTextBox.Text = configuration.Target ?? string.Empty;
            grid.DataSource = configuration.Data;
        }
    }
}
