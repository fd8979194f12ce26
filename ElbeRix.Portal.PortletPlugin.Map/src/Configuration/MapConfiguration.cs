/*
 * Root settings object for a map portlet. It is stored as JSON, and the package and the data
 * service deserialize it. It gathers flows, marker and overlay column mappings, icons, colour
 * rules, tooltip, default view and paths. The constructor creates every section, so a freshly
 * constructed instance has no null parts. This is what GetEmptyConfigurationObject serializes.
 * Stored JSON that sets a section to null can still leave it null after deserializing.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class MapConfiguration : PluginConfigurationBase
	{
		public FlowConfiguration FlowConfiguration { get; set; }

		public MarkersDatasource MarkersDatasource { get; set; }

		public MapIconsConfiguration IconsConfiguration { get; set; }

		public OverlaysDatasource OverlaysDatasource { get; set; }

		public ColorRulesConfiguration ColorRulesConfiguration { get; set; }

		public OverlayColorRulesConfiguration OverlaysColorRulesConfiguration { get; set; }

		public TooltipConfiguration TooltipConfiguration { get; set; }

		public bool ShowCurrentLocation { get; set; }

		public DefaultViewConfiguration DefaultViewConfiguration { get; set; }

		public List<PathConfiguration> PathsConfiguration { get; set; }

		public MapConfiguration()
		{
			FlowConfiguration = new FlowConfiguration();
			MarkersDatasource = new MarkersDatasource();
			OverlaysDatasource = new OverlaysDatasource();
			IconsConfiguration = new MapIconsConfiguration();
			ColorRulesConfiguration = new ColorRulesConfiguration();
			OverlaysColorRulesConfiguration = new OverlayColorRulesConfiguration();
			TooltipConfiguration = new TooltipConfiguration();
			DefaultViewConfiguration = new DefaultViewConfiguration();
			PathsConfiguration = new List<PathConfiguration>();
		}
	}
}
