/*
 * Reads an enterprise-service WSDL and replaces the service-name key with a trimmed form.
 */
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public class MaximoEnterpriseServiceReader : MaximoObjectServiceReader
    {
        public MaximoEnterpriseServiceReader(string address)
            : base(address)
        {
            // Runs after the base constructor, which already derived ServiceKey from the untrimmed
            // name; "A_BInterface" becomes "B".
            ServiceNameKey = ServiceName.Split('_').Last().Replace("Interface", "");
        }

        public MaximoEnterpriseServiceReader(XDocument document)
            : base(document)
        {
            ServiceNameKey = ServiceName.Split('_').Last().Replace("Interface", "");
        }
    }
}
