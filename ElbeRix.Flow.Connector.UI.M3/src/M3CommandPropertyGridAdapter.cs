/*
 * Shows a set of M3 fields in a property grid by wrapping each field in an
 * M3ParameterPropertyGridItem. Every item gets the same variable space and the same optional
 * scope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.M3
{
    class M3CommandPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly IEnumerable<M3Field> fields = new List<M3Field>();
        private readonly IVariableSpace variableSpace;
        private readonly VariableUsage scope;

        public M3CommandPropertyGridAdapter(IEnumerable<M3Field> fields, IVariableSpace variableSpace)
            : this(fields, variableSpace, null) { }

        public M3CommandPropertyGridAdapter(IEnumerable<M3Field> fields, IVariableSpace variableSpace, VariableUsage scope)
        {
            this.fields = fields;
            this.variableSpace = variableSpace;
            this.scope = scope;
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                // This is a deferred query, so each enumeration of AllItems walks the fields again
                // and creates new item objects.
                return from i in fields
                       select new M3ParameterPropertyGridItem(i, variableSpace, scope);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return false;
            }
        }
    }
}
