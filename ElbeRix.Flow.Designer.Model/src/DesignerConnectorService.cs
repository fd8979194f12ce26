/*
 * Designer-side copy of a connector service. It converts to and from SharedConnectorService by
 * copying the same seven fields in each direction.
 */
using System;

using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerConnectorService
	{
		public Guid Id { get; set; }

		[FriendlyName("Name")]
		public string DisplayName { get; set; }

		public string Description { get; set; }

		[FriendlyName("Machine name")]
		public string MachineName { get; set; }

		/// <summary>
		/// The display label "Remote system" is shown for the CanTestCredentials value.
		/// </summary>
		[FriendlyName("Remote system")]
		public bool CanTestCredentials { get; set; }

		[FriendlyName("Last contact")]
		public DateTime LastContact { get; set; }

		public string Version { get; set; }

		/// <summary>
		/// connectorService must not be null, since its members are read directly with no check.
		/// </summary>
		public static DesignerConnectorService FromShared(SharedConnectorService connectorService)
		{
			return new DesignerConnectorService
			{
				Version = connectorService.Version,
				DisplayName = connectorService.DisplayName,
				Description = connectorService.Description,
				MachineName = connectorService.MachineName,
				Id = connectorService.Id,
				CanTestCredentials = connectorService.CanTestCredentials,
				LastContact = connectorService.LastContact
			};
		}

		public SharedConnectorService ToShared()
		{
			// Copies back the same seven fields that FromShared reads.
			return new SharedConnectorService
			{
				Id = Id,
				DisplayName = DisplayName,
				MachineName = MachineName,
				Version = Version,
				Description = Description,
				LastContact = LastContact,
				CanTestCredentials = CanTestCredentials,
			};
		}
	}
}
