/*
 * Loads the connector definition XML files from the web application's bin folder, using the
 * hosting environment to map their virtual paths to physical ones. A missing file surfaces as
 * XDocument.Load's exception.
 */
using ElbeRix.Flow.Connector.Info;
using System.Web.Hosting;
using System.Xml.Linq;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ServerDocumentProvider : IConnectorDocumentProvider
    {
        public XDocument GetConnectorsDocument()
        {
            return XDocument.Load(HostingEnvironment.MapPath("~/bin/Connectors.xml"));
        }

        public XDocument GetCustomConnectorsDocument()
        {
            return XDocument.Load(HostingEnvironment.MapPath("~/bin/CustomConnectors/CustomConnectors.xml"));
        }
    }
}
