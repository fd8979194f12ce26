using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     Represents a reader based on a WSDL file describing a maximo Object Structure.
    /// </summary>
    public class MaximoObjectServiceReader : MaximoWSDLReader
    {
        //Initiates a Maximo reader from a web address
        public MaximoObjectServiceReader(string address) : base(address)
        {
            // For object structures the name key is the service name itself; the enterprise
            // subclass overwrites it afterwards.
            ServiceNameKey = ServiceName;
            var queryType = GetQueryType();
            // The last element of the query type is taken as the service key, and this throws if
            // no query type is found.
            ServiceKey = queryType.Last().Attribute("name").Value;
        }

        //initiates a Maximo reader from a Xdocument containing a WSDL description
        public MaximoObjectServiceReader(XDocument document) : base(document)
        {
            ServiceNameKey = ServiceName;
            var queryType = GetQueryType();
            ServiceKey = queryType.Last().Attribute("name").Value;
        }

        /// <summary>
        ///     The Key Name of the service.
        /// </summary>
        public string ServiceKey { get; private set; }

        /// <summary>
        ///     The main service name.
        /// </summary>
        public string ServiceNameKey { get; protected set; }

        /// <summary>
        ///     Returns all Operations for a Maximo Object Service.
        /// </summary>
        public IEnumerable<XElement> GetOperation()
        {
            return GetPortType().Elements(xmlns + "operation");
        }

        /// The Query Type has the name of the Service plus "QueryType"
        /// and contains all input and output variables of the respective Operation.
        public IEnumerable<XElement> GetQueryType()
        {
            // Only the first schema in the types section is searched.
            foreach (var complexType in Document.Root.Element(xmlns + "types")
                .Element(xsd + "schema").Elements(xsd + "complexType"))
                if (complexType.Attribute("name").Value == ServiceNameKey + "QueryType")
                    return complexType.Elements(xsd + "sequence").Elements(xsd + "element");
            // Null is returned when there is no match, so callers that use Last or ElementAt on
            // the result will throw.
            return null;
        }

        /// The Main Type has the name of the Service plus "Type",
        /// representing a single object of the datasource type.
        public IEnumerable<XElement> GetMainType()
        {
            foreach (var complexType in Document.Root.Element(xmlns + "types")
                .Element(xsd + "schema").Elements(xsd + "complexType"))
            {
                // This overwrites ServiceKey with the second query-type element, which can differ
                // from the last element set in the constructor.
                ServiceKey = GetQueryType().ElementAt(1).Attribute("name").Value;
                if (complexType.Attribute("name").Value == ServiceNameKey + "_" + ServiceKey + "Type")
                    return complexType.Elements(xsd + "sequence").Elements(xsd + "element");
            }

            return null;
        }

        /// The Key Type has the name of the Service plus "KeyType"
        /// and contains all the primary keys of the service.
        public IEnumerable<XElement> GetKeyType()
        {
            // This searches by the service key alone, not the name key plus the key.
            foreach (var complexType in Document.Root.Element(xmlns + "types")
                .Element(xsd + "schema").Elements(xsd + "complexType"))
            {
                ServiceKey = GetQueryType().ElementAt(1).Attribute("name").Value;
                if (complexType.Attribute("name").Value == ServiceKey + "KeyType")
                    return complexType.Element(xsd + "sequence").Elements(xsd + "element");
            }

            return null;
        }
    }
}
