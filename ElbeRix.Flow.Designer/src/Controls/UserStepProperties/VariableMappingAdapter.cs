/*
 * Wraps a sub-task's parameter mappings for a property grid. AllItems makes one item per mapping.
 * Each item's text box writes every edit straight into its mapping and then reports the change
 * through the adapter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Controls.UserStepProperties
{
    /// <summary>
    /// The mappings of a sub-task's start parameters: one row per parameter, its value an expression
    /// over the variables offered (shown as the row's tool tip).
    /// </summary>
    public class VariableMappingAdapter : PropertyGridAdapter
    {
        private readonly VariableMappingCollection mappings;
        private readonly WorkflowVariableCollection variables;

        public VariableMappingAdapter(VariableMappingCollection mappings, WorkflowVariableCollection variables)
        {
            // A null collection becomes an empty one, so no rows show; the variables may stay
            // null.
            this.mappings = mappings ?? VariableMappingCollection.Empty();
            this.variables = variables;
        }

        /// <summary>
        /// New items are built each time AllItems is read.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => mappings.Select(m => (IPropertyGridItem)new MappingItem(this, m, variables));

        private class MappingItem : PropertyGridItem
        {
            private readonly VariableMappingAdapter adapter;
            private readonly VariableMapping mapping;

            public MappingItem(VariableMappingAdapter adapter, VariableMapping mapping, WorkflowVariableCollection variables)
            {
                this.adapter = adapter;
                this.mapping = mapping;
                Name = mapping.VariableName;
                // Built once per item from the variable names, e.g. "Variables: a, b"; with no
                // variables it reads "Variables: ".
                ToolTipText = "Variables: " + string.Join(", ", (variables ?? WorkflowVariableCollection.Empty()).Select(v => v.Name));
            }

            public override Control CreateControl()
            {
                // A null expression shows as empty; the item's ReadOnly value is read only when
                // the box is created.
                var textBox = new TextBox { Text = mapping.MappingExpression ?? string.Empty, ReadOnly = ReadOnly };
                textBox.TextChanged += (s, e) =>
                {
                    // Each keystroke writes the whole text into the mapping before the adapter
                    // reports the change.
                    mapping.MappingExpression = textBox.Text;
                    adapter.OnPropertyChanged(this, textBox.Text);
                };
                return textBox;
            }
        }
    }
}
