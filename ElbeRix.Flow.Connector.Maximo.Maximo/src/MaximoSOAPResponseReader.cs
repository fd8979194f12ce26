/*
 * Reads the registry query response that MaximoInput uses to list services.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public class MaximoSOAPResponseReader : MaximoReader
    {
        private readonly XNamespace soapenv = "http://schemas.xmlsoap.org/soap/envelope/";

        public MaximoSOAPResponseReader(XDocument document) : base(document)
        {
        }

        /// <summary>
        /// Walks Body, QueryMXWSREGISTRYResponse and MXWSREGISTRYSet and copies each record
        /// element, whose WSNAME and SOURCE the caller reads; a missing step throws
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<XElement> GetWebService()
        {
            var services = new List<XElement>();

            foreach (var el in Document.Root.Element(soapenv + "Body").Element(max + "QueryMXWSREGISTRYResponse")
                .Element(max + "MXWSREGISTRYSet")
                .Elements())
            {
                services.Add(el);
            }

            return services;
        }
    }
}
