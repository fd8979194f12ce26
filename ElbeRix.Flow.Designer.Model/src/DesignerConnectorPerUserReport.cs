/*
 * Connector-per-user report whose boolean properties pick the columns, all on by default. Its two
 * filters are built on the first GetFilters call.
 */
using System.Collections.Generic;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerConnectorPerUserReport : DesignerDetailReport
	{
		public bool ID { get; set; } = true;

		[FriendlyName("User ID")]
		public bool UserID { get; set; } = true;

		[FriendlyName("Full Name")]
		public bool FullName { get; set; } = true;

		[FriendlyName("Connector Name")]
		public bool ConnectorName { get; set; } = true;

		[FriendlyName("Connector User Name")]
		public bool ConnectorUserName { get; set; } = true;

		/// <summary>
		/// Null until GetFilters first runs; after that it holds the list returned on every call.
		/// </summary>
		private List<ReportFilter> Filters;

		public DesignerConnectorPerUserReport(string name) : base(name) { }

		public override List<ReportFilter> GetFilters()
		{
			// The same list is returned each time, so Filter values that callers change are kept.
			// The active filter starts false and the name filter starts as an empty string.
			return Filters ?? (Filters = new List<ReportFilter>()
			{
				new ReportFilter("Active Users", false, ReportFilterEnum.ACTIVE),
				new ReportFilter("Connector Name (Contains)", "", ReportFilterEnum.NAME)
			});
		}
	}
}
