using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>An item of a user step as designed: it makes the runtime item a user sees (and fills) from the workflow's values.</summary>
    [Serializable]
    public abstract class InteractionItemTemplate
    {
        /// <summary>The row of the step's layout the item is shown in.</summary>
        public int LayoutRow { get; set; }

        /// <summary>The item is hidden when this template is true.</summary>
        public TemplateString ConditionToHideTemplate { get; set; } = TemplateString.Empty;

        public virtual IEnumerable<string> GetNamesOfUsedVariables() => ConditionToHideTemplate.GetUsedVariableNames();

        /// <summary>The runtime item for the values of <paramref name="trinkets"/>.</summary>
        public async Task<InteractionItem> Instantiate(ITrinketSpace trinkets, IExecutionContext context)
        {
            var item = await CreateItem(trinkets, context).ConfigureAwait(false);
            item.LayoutRow = LayoutRow;
            item.Hidden = ConditionToHideTemplate != null && !ConditionToHideTemplate.IsEmpty
                && (await ConditionToHideTemplate.ResolveToTrinket(trinkets).ConfigureAwait(false)).ConvertToBooleanTrinket().Value;
            return item;
        }

        protected abstract Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context);
    }
}
