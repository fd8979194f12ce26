/*
 * Icon settings for markers: a default icon, a legend flag and a per-icon list that starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class MapIconsConfiguration
	{
		public MapIconsConfiguration()
		{
			Icons = new List<MapIconConfiguration>();
		}

		public bool ShowOnLegend { get; set; }

		public string DefaultIcon { get; set; }

		public List<MapIconConfiguration> Icons { get; set; }
	}
}
