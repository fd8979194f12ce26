/*
 * Abstract named report base and the ReportFilter entry type. ReportFilter keeps the value it was
 * built with as DefaultType, while Filter can be reassigned.
 */
using System.Collections.Generic;

using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public abstract class DesignerDetailReport
	{
		[FriendlyName("Report Name")]
		public string Name { get; set; }

		public abstract List<ReportFilter> GetFilters();

		public DesignerDetailReport(string name)
		{
			Name = name;
		}
	}

	public class ReportFilter
	{
		public ReportFilterEnum FilterType;
		/// <summary>
		/// Not set by the constructor; it stays null until a caller assigns a control.
		/// </summary>
		public System.Windows.Forms.Control CurrentControl;
		public ReportFilter(string name, object objectType, ReportFilterEnum filterType)
		{
			Name = name;
			Filter = objectType;
			FilterType = filterType;
			// The same object as Filter at construction. Later assignments to Filter leave this
			// unchanged.
			DefaultType = objectType;
		}
		public string Name { get; set; }
		public object Filter { get; set; }
		public object DefaultType { get; }
	}
}
