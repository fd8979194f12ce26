/*
 * Fills a drop-down with the variables of a space, walking records (and, when asked, other complex
 * variables) recursively, and keeps the selected entry's usage as VariableUsage. Bind rebuilds the
 * list under a binding flag, so filling and preselecting raise no change event. After that, each
 * user selection updates VariableUsage and raises VariableReferenceChanged. Each entry wraps a
 * usage; a null usage stands for "(none)", and the list text comes from Entry.ToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.Variable
{
    /// <summary>
    /// Picks one variable of a variable space: a drop-down of the variables (and, for records and
    /// when asked, their members) whose type fits, plus "(none)". The chosen one is VariableUsage.
    /// </summary>
    public class VariableBrowserControl : UserControl
    {
        private const string NoneText = "(none)";
        private readonly ComboBox combo;
        private bool allWhite;
        /// <summary>
        /// Set while Bind fills the list, to keep the selection handler quiet.
        /// </summary>
        private bool binding;

        public VariableBrowserControl()
        {
            combo = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 8.25f)
            };
            // Ignored during Bind, which sets VariableUsage itself; otherwise the "(none)" entry
            // yields a null usage.
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (!binding)
                {
                    VariableUsage = (combo.SelectedItem as Entry)?.Usage;
                    VariableReferenceChanged?.Invoke(this, EventArgs.Empty);
                }
            };
            Controls.Add(combo);
            Height = 26;
            Padding = new Padding(0, 2, 0, 2);
            // Starting with the empty space keeps VariableSpace non-null even before Bind.
            VariableSpace = EmptyVariableSpace.Instance;
        }

        public event EventHandler VariableReferenceChanged;

        /// <summary>White background instead of the parent's (for use inside grids).</summary>
        [DefaultValue(false)]
        public bool AllWhite
        {
            get { return allWhite; }
            set
            {
                allWhite = value;
                // Switches the back colour between white and the system control colour.
                BackColor = value ? Color.White : SystemColors.Control;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IVariableSpace VariableSpace { get; private set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VariableUsage VariableUsage { get; private set; }

        [Browsable(false)]
        public WorkflowVariable.VariableType VariableType { get; private set; }

        [Browsable(false)]
        public bool ShowMembers { get; private set; }

        /// <summary>
        /// Lists the variables of <paramref name="variableSpace"/> of the given type (Unknown: any)
        /// and selects <paramref name="variableUsage"/>. With showFieldsFromOtherSheets the members
        /// of records and tables of fitting type are listed too (as "record.member").
        /// </summary>
        public void Bind(IVariableSpace variableSpace, VariableUsage variableUsage = null, bool showFieldsFromOtherSheets = false,
            WorkflowVariable.VariableType variableType = WorkflowVariable.VariableType.Unknown)
        {
            // A null space is replaced by the empty one, which leaves only "(none)" in the list.
            VariableSpace = variableSpace ?? EmptyVariableSpace.Instance;
            VariableType = variableType;
            ShowMembers = showFieldsFromOtherSheets;
            binding = true;
            try
            {
                combo.Items.Clear();
                // "(none)" is always the first entry; SetEmpty and the fallback selection rely on
                // that.
                combo.Items.Add(new Entry(null));
                foreach (var variable in VariableSpace)
                {
                    AddEntries(variable, new string[0]);
                }
                Entry selected = null;
                if (variableUsage != null)
                {
                    // Listed entries are matched by VariableUsage.Equals against the given usage.
                    selected = combo.Items.OfType<Entry>().FirstOrDefault(e => e.Usage != null && e.Usage.Equals(variableUsage));
                    if (selected == null)
                    {
                        // A usage the space does not offer stays shown (marked red) rather than lost.
                        selected = new Entry(variableUsage) { Unresolved = true };
                        combo.Items.Add(selected);
                    }
                }
                // Without a given usage, "(none)" is selected.
                combo.SelectedItem = selected ?? combo.Items[0];
                // Red colours the whole drop-down while the shown usage is one the space does not
                // offer.
                combo.ForeColor = selected?.Unresolved == true ? Color.Red : SystemColors.WindowText;
                // The usage passed in is stored directly, because the muted selection handler did
                // not store it.
                VariableUsage = variableUsage;
            }
            finally
            {
                binding = false;
            }
        }

        private void AddEntries(WorkflowVariable variable, string[] parentPath)
        {
            // Paths grow from the root: a record "order" with member "id" yields the paths [order]
            // and [order, id], each a separate entry when its type fits.
            var path = parentPath.Concat(new[] { variable.Name }).ToArray();
            // A variable that does not fit is still walked, so fitting members of a non-fitting
            // record are still listed.
            if (Fits(variable))
            {
                // With the Unknown filter each entry takes the variable's own type; otherwise it
                // takes the filter type, which Fits has already made equal to it.
                combo.Items.Add(new Entry(new VariableUsage(VariableType == WorkflowVariable.VariableType.Unknown ? variable.Type : VariableType, path)));
            }
            // Members of records are always listed; members of other complex variables are listed
            // only when ShowMembers is set.
            if (variable is ComplexVariable complex && (variable is RecordVariable || ShowMembers))
            {
                foreach (var member in complex.Members.Values)
                {
                    AddEntries(member, path);
                }
            }
        }

        private bool Fits(WorkflowVariable variable)
        {
            // Unknown accepts every variable; any other type needs an exact match.
            return VariableType == WorkflowVariable.VariableType.Unknown || variable.Type == VariableType;
        }

        /// <summary>Clears the selection (and reports the change).</summary>
        public void SetEmpty()
        {
            // Once Bind has run, index 0 is "(none)"; before that the list is empty and the
            // selection is cleared to -1.
            combo.SelectedIndex = combo.Items.Count > 0 ? 0 : -1;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Keeps the inner drop-down's own Enabled in step with this control.
            combo.Enabled = Enabled;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus on to the drop-down so keyboard input reaches the list.
            combo.Focus();
        }

        private class Entry
        {
            public Entry(VariableUsage usage)
            {
                Usage = usage;
            }

            public VariableUsage Usage { get; }

            /// <summary>
            /// Set on a usage that Bind added because the space does not offer it.
            /// </summary>
            public bool Unresolved { get; set; }

            /// <summary>
            /// This is the text the drop-down shows for the entry.
            /// </summary>
            public override string ToString() => Usage == null ? NoneText : Usage.ToString();
        }
    }
}
