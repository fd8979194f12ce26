/*
 * One legend entry: its position, colour, type and icon.
 */
namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class Legend
	{
		public int Position { get; set; }
		public string Colour { get; set; }
		public string Type { get; set; }
		public string Icon { get; set; }
	}
}
