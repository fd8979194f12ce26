/*
 * Implements the flow connector that turns task XML into HTML-to-PDF tasks. Initialize reads the
 * configuration dictionary into Html2PdfConfig and stores it along with the storage, instance name
 * and id. ParseTask then passes that configuration to each task it creates, so Initialize has to
 * run first. The credential members do no real work, since the connector requires no
 * authentication.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
  public class Html2PdfConnector : IFlowConnector
  {
    public Html2PdfConfig Html2PdfConnectorParameters { get; private set; }
    public IFlowConnectorPrivateStorage Storage { get; private set; }
    public bool HasCachableTasks => false;
    public string InstanceName { get; private set; }
    public Guid? ConnectorId { get; private set; }

    public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
    {
      this.Html2PdfConnectorParameters = ConnectorConfiguration.FromDictionary<Html2PdfConfig>(configuration);
      this.Storage = storage;
      this.InstanceName = connectorInstanceName;
      this.ConnectorId = connectorId;
    }

    public IFlowConnectorTask ParseTask(XElement element)
    {
      // Html2PdfConnectorParameters is null until Initialize runs, so a call made earlier hands
      // the task a null configuration.
      return new Html2PdfTask(element, this.Html2PdfConnectorParameters);
    }

    public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => ConnectorConfiguration.GetConfigurationKeys<Html2PdfConfig>();
    public bool RequiresAuthentication => false;

    public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
    {
      // The dictionary is returned as given, with no keys removed or masked.
      return configuration;
    }

    public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
    {
      return configuration;
    }

    public bool TestCredentials(string user, string password)
    {
      // This always throws, because with RequiresAuthentication false there are no credentials to
      // test.
      throw new InvalidOperationException("You cannot call TestCredentials on the html2pdf connector.");
    }

    public Dictionary<string, string> GetClientCredentials()
    {
      // A new, empty dictionary is returned on each call.
      return new Dictionary<string, string>();
    }
  }
}
