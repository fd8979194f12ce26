/*
 * Supplies the property grid with CRM attribute rows: AllItems returns the same GridItems list
 * that callers fill and read.
 */
using System.Collections.Generic;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Grid
{
	public class CrmGridAdapter : PropertyGridAdapter
	{
		public CrmGridAdapter()
		{
			GridItems = new List<CrmGridItem>();
		}
		// Атрибуты
		public List<CrmGridItem> GridItems { get; set; }

		public override IEnumerable<IPropertyGridItem> AllItems
		{
			get { return GridItems; }
		}
	}
}
