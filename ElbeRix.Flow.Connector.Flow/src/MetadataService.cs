/*
 * Supplies connector metadata through the generic base typed to FlowConnector.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Flow
{
	public class MetadataService : ApiConnectorMetadataService<FlowConnector>
	{
	}
}
