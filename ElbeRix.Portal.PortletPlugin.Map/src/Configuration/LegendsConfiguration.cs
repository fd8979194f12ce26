/*
 * Wraps a list of legend entries, which starts empty so it can be appended to at once.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
	public class LegendsConfiguration
	{
		public LegendsConfiguration()
		{
			Legends = new List<Legend>();
		}

		public List<Legend> Legends { get; set; }
	}
}
