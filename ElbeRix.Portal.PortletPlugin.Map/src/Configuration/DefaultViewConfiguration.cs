/*
 * Holds the map's starting view: display mode, zoom, centre coordinates, and whether to remember
 * state. DisplayMode starts as "Default".
 */
namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class DefaultViewConfiguration
	{
		public DefaultViewConfiguration()
		{
			DisplayMode = "Default";
		}

		public string DisplayMode { get; set; }

		public int ZoomLevel { get; set; }

		public bool RememberCurrentState { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
