/*
 * Shows one result object in a form: a DataTable appears in a read-only grid, and any other value
 * appears as read-only multiline text, with either control filling the panel. Bind passes straight
 * to ShowResult, which clears the panel first, so each call replaces what was shown before.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    public partial class CrmExecuteResultForm : Form
    {
        public CrmExecuteResultForm()
        {
            InitializeComponent();
        }
        public void Bind(object result)
        {
            ShowResult(result);
        }

        private void ShowResult(object result)
        {
            resultPanel.Controls.Clear();

            // A null result is not a DataTable, so it falls to the text branch and shows "No
            // result".
            if (result is DataTable)
                resultPanel.Controls.Add(CreateGrid(result as DataTable));
            else
            {
                resultPanel.Controls.Add(new TextBox
                        {
                            Multiline = true,
                            ReadOnly = true,
                            Text = result == null ? "No result" : result.ToString()
                        });
            }

            // After the Clear above, the new grid or text box is the only child, so index 0 is
            // always the control just added.
            resultPanel.Controls[0].Dock = DockStyle.Fill;
        }

        private static Control CreateGrid(DataTable dataTable)
        {
            // Rows cannot be added, deleted or resized, but columns can still be resized; the
            // columns come from the bound table itself.
            return new DataGridView
                    {
                        BorderStyle = BorderStyle.None,
                        AllowUserToAddRows = false,
                        AllowUserToDeleteRows = false,
                        AllowUserToResizeRows = false,
                        AllowUserToResizeColumns = true,
                        RowHeadersVisible = false,
                        ReadOnly = true,
                        BackgroundColor = SystemColors.Control,
                        DataSource = dataTable,

                    };
        }
    }
}
