/*
 * Edits a set of string keys, each paired with a template value, as one row per pair inside a
 * ListEditorControl that supplies the add and remove buttons. Each row pairs a key text box with a
 * script box. Edits in either box, row removal and replacing the whole set all raise
 * AcceptableChanged, so a host can read IsAcceptable again. The cue text and the variable space
 * are stored here, pushed into the existing rows when set, and handed to each row that CreateRow
 * makes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.ListEditor;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Controls.KeyValue
{
    /// <summary>
    /// Edits an ordered list of key / template string pairs, one row each. A key must be unique
    /// and not empty; IsAcceptable tells whether all rows are.
    /// </summary>
    public class KeyValueEditorControl : UserControl
    {
        private readonly ListEditorControl list;
        private IVariableSpace variableSpace;
        private string keyCueText = "Key";

        public KeyValueEditorControl()
        {
            list = new ListEditorControl { Dock = DockStyle.Fill, AutoScroll = true };
            list.AddButtonClick += (s, e) => e.ControlToAdd = CreateRow(string.Empty, string.Empty);
            // Cancelling the removal while one row is left keeps at least one row, so the editor
            // never ends up empty.
            list.RemoveButtonClick += (s, e) => e.Cancel = list.Controls.Count == 1;
            list.RowRemoved += OnAcceptableChanged;
            Controls.Add(list);
        }

        public event EventHandler AcceptableChanged;

        [DefaultValue("Key")]
        public string KeyCueText
        {
            get { return keyCueText; }
            set
            {
                keyCueText = value;
                foreach (var row in Rows)
                {
                    row.KeyBox.Cue = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IVariableSpace VariableSpace
        {
            get { return variableSpace; }
            set
            {
                variableSpace = value;
                foreach (var row in Rows)
                {
                    row.ValueBox.VariableSpace = value;
                }
            }
        }

        /// <summary>The pairs in row order; setting it replaces the rows (null leaves one empty row).</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, TemplateString> Dictionary
        {
            get
            {
                var result = new Dictionary<string, TemplateString>();
                // Rows with an empty key are skipped, and a later row with the same key overwrites
                // an earlier one, so keys "a" and "a" yield one entry holding the second row's
                // value. Each read builds a new dictionary.
                foreach (var row in Rows.Where(r => !string.IsNullOrEmpty(r.KeyBox.Text)))
                {
                    result[row.KeyBox.Text] = new TemplateString(row.ValueBox.Value);
                }
                return result;
            }
            set
            {
                list.SuspendLayout();
                list.Controls.Clear();
                foreach (var pair in value ?? new Dictionary<string, TemplateString>())
                {
                    // A null value becomes an empty text in the row.
                    list.Controls.Add(CreateRow(pair.Key, pair.Value?.ToString() ?? string.Empty));
                }
                // The fallback row keeps an empty or null set editable, matching the rule that the
                // last row cannot be removed.
                if (list.Controls.Count == 0)
                {
                    list.Controls.Add(CreateRow(string.Empty, string.Empty));
                }
                list.ResumeLayout();
                // Raised once, after all rows are in, because the new set may change IsAcceptable.
                OnAcceptableChanged();
            }
        }

        public bool IsAcceptable
        {
            get
            {
                var keys = Rows.Select(r => r.KeyBox.Text).ToList();
                // Keys are compared with default case-sensitive string equality, so "a" and "A"
                // pass while "a" and "a" fail. A blank or whitespace-only key fails here, although
                // the Dictionary getter skips only empty keys.
                return keys.All(k => !string.IsNullOrWhiteSpace(k)) && keys.Distinct().Count() == keys.Count;
            }
        }

        /// <summary>
        /// Goes through RowContentControls, which unwraps the list's row wrappers in display order.
        /// </summary>
        private IEnumerable<Row> Rows => list.RowContentControls.OfType<Row>();

        private Row CreateRow(string key, string value)
        {
            var row = new Row(keyCueText);
            row.KeyBox.Text = key;
            // The bind callback makes every value edit raise AcceptableChanged. The key box does
            // the same through its TextChanged handler below.
            row.ValueBox.Bind(variableSpace, (v, s) => OnAcceptableChanged());
            row.ValueBox.SetValue(value, true);
            row.KeyBox.TextChanged += (s, e) => OnAcceptableChanged();
            return row;
        }

        private void OnAcceptableChanged()
        {
            AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        private class Row : UserControl
        {
            public Row(string cue)
            {
                KeyBox = new CueTextBox { Cue = cue, Dock = DockStyle.Left, Width = 150, Font = new Font("Segoe UI", 8.25f) };
                ValueBox = new ScriptControl { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
                // Docking is laid out from the last-added control back. The fill box is therefore
                // added first, so it takes only the width left over by the 150-pixel key box.
                Controls.Add(ValueBox);
                Controls.Add(KeyBox);
                Height = 24;
            }

            public CueTextBox KeyBox { get; }

            public ScriptControl ValueBox { get; }
        }
    }
}
