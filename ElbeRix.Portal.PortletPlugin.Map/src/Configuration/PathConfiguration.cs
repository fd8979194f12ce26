/*
 * One path rule: a name, colour, shape, popup message, two values with Func between them, and a
 * position.
 */
namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class PathConfiguration
	{
		public string RuleName { get; set; }

		public string Colour { get; set; }
		public string Shape { get; set; }
		public string PopupMessage { get; set; }

		public string FirstValue { get; set; }

		public string Func { get; set; }
		public string SecondValue { get; set; }
		public int Position { get; set; }
	}
}
