/*
 * Creates a fresh SAP connector for each metadata request, initializes it with the request's
 * configuration and connector name, and returns its API source.
 */
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.SAP.Metadata;

namespace ElbeRix.Flow.Connector.SAP.DCOM
{
  public class BAPIMetadataService : BAPIMetadataServiceBase
  {
    internal override ISAPApiSource GetApiSource(GetMetadataRequest request)
    {
      SAPConnector connector = new SAPConnector();
      var enginePrivateStorage = new FlowConnectorPrivateStorage(connector);
      connector.Initialize(request.Configuration, enginePrivateStorage, request.ConnectorName, default);
      // The as cast gives null when ApiSource is not an ISAPApiSource.
      return connector.ApiSource as ISAPApiSource;
    }

  }
}
