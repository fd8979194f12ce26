/*
 * Colour rules for overlays, adding a numeric weight and a fill colour to the shared rule
 * settings.
 */
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class OverlayColorRulesConfiguration : ColorRulesConfiguration
	{
		public double Weight { get; set; }

		public string FillColor { get; set; }
	}
}
