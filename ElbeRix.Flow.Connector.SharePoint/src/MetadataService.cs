/*
 * Exposes connector metadata for SharePointConnector through the shared base service and adds
 * nothing of its own.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint
{
	public class MetadataService : ApiConnectorMetadataService<SharePointConnector>
	{
	}
}
