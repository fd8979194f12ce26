/*
 * A modal dialog base shows string pairs in a two-column grid with OK and Cancel buttons, and
 * three subclasses change only the title and column headers for header properties, body properties
 * and claims. The Values setter refills the grid from a dictionary. The getter builds a new
 * dictionary from the rows on each read, so a caller sees edits only by reading Values after
 * ShowDialog returns, whose result tells OK from Cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider.Html
{
    /// <summary>
    /// Dialog that edits a dictionary of settings as a two-column grid; the Studio reads and writes Values.
    /// </summary>
    public abstract class KeyValueEditor : Form
    {
        /// <summary>
        /// AllowUserToAddRows keeps an empty placeholder row at the end, which the Values getter
        /// skips.
        /// </summary>
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        protected KeyValueEditor(string title, string keyHeader, string valueHeader)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(460, 320);
            // Order matters: the getter reads the key from cell 0 and the value from cell 1.
            grid.Columns.Add("Key", keyHeader);
            grid.Columns.Add("Value", valueHeader);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // RightToLeft flow puts the first control at the right edge, so Cancel ends up
            // rightmost with OK to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(grid);
            Controls.Add(buttons);
            // Enter presses OK and Escape presses Cancel; both close the dialog through their
            // DialogResult.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Rows with an empty key are dropped; a repeated key keeps its last value.</summary>
        public Dictionary<string, string> Values
        {
            get
            {
                var values = new Dictionary<string, string>();
                foreach (var row in grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow))
                {
                    // An empty cell has a null Value, hence the null-conditional ToString.
                    var key = row.Cells[0].Value?.ToString();
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        // Keys are trimmed, values are not, and the indexer overwrites; rows " a
                        // "→"x" and "a"→"y" give {"a": "y"}, and an empty value cell gives "".
                        values[key.Trim()] = row.Cells[1].Value?.ToString() ?? string.Empty;
                    }
                }
                return values;
            }
            set
            {
                // Clearing first makes the setter replace the rows rather than add to them; null
                // leaves the grid empty.
                grid.Rows.Clear();
                foreach (var pair in value ?? new Dictionary<string, string>())
                {
                    grid.Rows.Add(pair.Key, pair.Value);
                }
            }
        }
    }

    /// <summary>
    /// The subclasses differ only in the captions passed to the base constructor.
    /// </summary>
    public class HeaderPropertiesEditor : KeyValueEditor
    {
        public HeaderPropertiesEditor() : base("Header Properties", "Header", "Value") { }
    }

    public class BodyPropertiesEditor : KeyValueEditor
    {
        public BodyPropertiesEditor() : base("Body Properties", "Field", "Value") { }
    }

    public class ClaimsEditor : KeyValueEditor
    {
        public ClaimsEditor() : base("Claims", "Claim", "Value") { }
    }
}
