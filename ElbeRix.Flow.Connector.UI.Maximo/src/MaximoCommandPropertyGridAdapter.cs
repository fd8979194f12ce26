/*
 * Feeds the custom property grid one MaximoParameterPropertyGridItem per command parameter, all
 * sharing the editor's variable space.
 */
using System.Linq;
using ElbeRix.Flow.Connector.Maximo;
using ElbeRix.Controls.PropertyGrid;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    internal class MaximoCommandPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly MaximoCommand command;
        private readonly IVariableSpace variableSpace;

        public MaximoCommandPropertyGridAdapter(MaximoCommand command, IVariableSpace variableSpace)
        {
            this.command = command;
            this.variableSpace = variableSpace;
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                // Select is lazy, so each enumeration creates new items. They wrap the same
                // parameter objects, so edits land on the command.
                return this.command.Parameters.Select(p => new MaximoParameterPropertyGridItem(p, this.variableSpace));
            }
        }
    }
}
