/*
 * Connector report with name and type column flags, both true by default. It has an empty filter
 * list that is created lazily and reused.
 */
using System.Collections.Generic;

using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerConnectorReport : DesignerDetailReport
	{
		[FriendlyName("Name")]
		public bool ConnectorName { get; set; } = true;

		public bool Type { get; set; } = true;

		private List<ReportFilter> Filters;

		public DesignerConnectorReport(string name) : base(name) { }

		public override List<ReportFilter> GetFilters()
		{
			return Filters ?? (Filters = new List<ReportFilter>());
		}
	}
}
