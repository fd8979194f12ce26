/*
 * Editable designer copy of a connector configuration that converts to and from
 * SharedConnectorConfiguration. Both conversions copy the mapped fields and put the two
 * dictionaries into new instances, so edits on one side don't change the other side's
 * dictionaries. A null ClientAuthDefinition becomes an empty dictionary in either direction.
 */
using System;
using System.Collections.Generic;

using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerConnectorConfiguration
	{
		public Guid? Id { get; set; }

		public string Name { get; set; }

		[FriendlyName("Type")]
		public string Species { get; set; }

		[FriendlyName("Connector service")]
		public string ConnectorServiceName { get; set; }

		public Guid? ConnectorService { get; set; }

		public string Version { get; set; }

		public string Tags { get; set; }

		public bool IsConnectorService
		{
			// True only when a Guid is set and it is not Guid.Empty; null and empty both count as
			// no connector service.
			get { return ConnectorService != null && ConnectorService != Guid.Empty; }
		}

		public bool RequiresAuthentication { get; set; }

		public Dictionary<string, string> Configuration { get; set; }

		public Dictionary<string, string> ClientAuthDefinition { get; set; }

		public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

		[FriendlyName("Manage instance")]
		public bool OutOfProcessManagement { get; set; }

		public DesignerConnectorConfiguration()
		{
			// Only Configuration starts as an empty dictionary; ClientAuthDefinition stays null
			// until assigned.
			Configuration = new Dictionary<string, string>();
		}

		public override string ToString()
		{
			// Returns Name so list controls show the connector name; it is null on a default
			// instance.
			return Name;
		}

		public static DesignerConnectorConfiguration FromShared(SharedConnectorConfiguration sharedConnectorConfiguration)
		{
			// A null input gives a blank instance: null Id, empty Configuration, null
			// ClientAuthDefinition.
			if (sharedConnectorConfiguration == null)
				return new DesignerConnectorConfiguration();

			// The shared Configuration must be non-null, because the Dictionary copy constructor
			// throws on null and, unlike ClientAuthDefinition, it has no fallback.
			return new DesignerConnectorConfiguration
			{
				Name = sharedConnectorConfiguration.Name,
				Id = sharedConnectorConfiguration.Id,
				ConnectorServiceName = sharedConnectorConfiguration.ConnectorServiceName,
				Configuration = new Dictionary<string, string>(sharedConnectorConfiguration.Configuration),
				ConnectorService = sharedConnectorConfiguration.ConnectorService,
				RequiresAuthentication = sharedConnectorConfiguration.RequiresAuthentication,
				Species = sharedConnectorConfiguration.Species,
				ClientAuthDefinitionType = sharedConnectorConfiguration.ClientAuthDefinitionType,
				ClientAuthDefinition = sharedConnectorConfiguration.ClientAuthDefinition != null
					? new Dictionary<string, string>(sharedConnectorConfiguration.ClientAuthDefinition)
					: new Dictionary<string, string>(),
				Tags = sharedConnectorConfiguration.Tags,
				Version = sharedConnectorConfiguration.Version,
				OutOfProcessManagement = sharedConnectorConfiguration.OutOfProcessManagement,
			};
		}

		public SharedConnectorConfiguration ToShared()
		{
			// The same rule holds here: Configuration must be non-null, while a null
			// ClientAuthDefinition is sent as an empty dictionary.
			return new SharedConnectorConfiguration
			{
				Id = Id,
				RequiresAuthentication = RequiresAuthentication,
				Species = Species,
				ConnectorService = ConnectorService,
				Configuration = new Dictionary<string, string>(Configuration),
				ConnectorServiceName = ConnectorServiceName,
				Name = Name,
				ClientAuthDefinitionType = ClientAuthDefinitionType,
				ClientAuthDefinition = ClientAuthDefinition != null
					? new Dictionary<string, string>(ClientAuthDefinition)
					: new Dictionary<string, string>(),
				Tags = Tags,
				Version = Version,
				OutOfProcessManagement = OutOfProcessManagement
			};
		}
	}
}
