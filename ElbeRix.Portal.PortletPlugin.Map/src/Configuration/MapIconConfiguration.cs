/*
 * Extends the shared icon settings with a flag for showing this icon on the legend.
 */
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class MapIconConfiguration : IconConfiguration
	{
		public bool ShowOnLegend { get; set; }
	}
}
