/*
 * Holds the values for creating or editing a custom connector; the FriendlyName attributes supply
 * the display labels for four of its properties.
 */
using System.Collections.Generic;

using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class CustomConnectorDetailsModel
	{
		public bool IsNew { get; set; }
		public string Species { get; set; }

		[FriendlyName("Display name")]
		public string DisplayName { get; set; }

		[FriendlyName("Output assembly name")]
		public string AssemblyName { get; set; }

		[FriendlyName("Assembly")]
		public string AssemblyPath { get; set; }

		[FriendlyName("Dependencies")]
		public List<string> DependenciesPaths { get; set; }
	}
}
