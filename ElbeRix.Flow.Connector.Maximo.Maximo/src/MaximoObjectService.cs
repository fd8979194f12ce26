using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     Represents a Maximo Object Structure Service.
    /// </summary>
    public class MaximoObjectService : MaximoService
    {
        private List<XElement> operationList;

        //Initiate a Maximo Service from a web adress
        internal MaximoObjectService(string address, bool enterpriseService) : base(address)
        {
            // The enterprise flag only selects the reader; the enterprise reader strips an
            // "Interface" suffix from the name key.
            if (enterpriseService)
            {
                Reader = new MaximoEnterpriseServiceReader(address);
                ServiceType = "Enterprise Service";
            }
            else
            {
                Reader = new MaximoObjectServiceReader(address);
                ServiceType = "Object Structure Service";
            }

            // The keys are copied from the reader once, so they have to be set before
            // SetOperations and CreateOperation use them.
            ServiceNameKey = Reader.ServiceNameKey;
            ServiceKey = Reader.ServiceKey;

            SetOperations();
        }

        //Initiate a Maximo Service from a respective WSDL XDocument
        private MaximoObjectService(XDocument document, string address, bool enterpriseService) : base(address,
            document)
        {
            if (enterpriseService)
            {
                Reader = new MaximoEnterpriseServiceReader(document);
                ServiceType = "Enterprise Service";
            }
            else
            {
                Reader = new MaximoObjectServiceReader(document);
                ServiceType = "Object Structure Service";
            }

            ServiceNameKey = Reader.ServiceNameKey;
            ServiceKey = Reader.ServiceKey;

            SetOperations();
        }

        /// <summary>
        ///     Creates a new Maximo Service from a WSDL XDocument.
        /// </summary>
        /// <param name="document">The WSDL XDocument</param>
        /// <param name="address">The adress the WSDL document is from</param>
        public static MaximoObjectService FromXml(XDocument document, string address, bool enterpriseService)
        {
            return new MaximoObjectService(document, address, enterpriseService);
        }

        /// <summary>
        ///     The main service name.
        /// </summary>
        public string ServiceNameKey { get; protected set; }

        /// <summary>
        ///     The Key Name of the service.
        /// </summary>
        public string ServiceKey { get; protected set; }

        /// <summary>
        /// This reader is handed on to every operation created by this service.
        /// </summary>
        private MaximoObjectServiceReader Reader { get; set; }

        /// <summary>
        ///     A List of the possible Operation Names.
        /// </summary>
        public IEnumerable<string> OperationNames => operationList
            .Select(el => el.Attribute("name").Value)
            .Select(s => s.Substring(0, s.Length - ServiceNameKey.Length));

        /// <summary>
        ///     Gets the respective Maximo operation for the operation name.
        /// </summary>
        /// <param name="operationName">The name of the operation.</param>
        public MaximoOperation GetOperation(string operationName)
        {
            // Callers pass the short name; the full WSDL operation name adds the name key, so
            // "Query" becomes e.g. "QueryMXASSET".
            operationName += Reader.ServiceNameKey;

            if (operationList.FirstOrDefault(op => op.Attribute("name").Value == operationName) != null)
                return CreateOperation(
                    operationList.FirstOrDefault(op => op.Attribute("name").Value == operationName), Reader);
            throw new ArgumentException("No such operation found", nameof(operationName));
        }

        //Gets the xml elements for each operation of the webservice
        private void SetOperations()
        {
            operationList = new List<XElement>();

            foreach (var element in Reader.GetOperation()) operationList.Add(element);
        }

        /// <summary>
        ///     A overriden ToString method to return the service name.
        /// </summary>
        public override string ToString()
        {
            return ServiceName;
        }

        //Creates a query type operation if the operation has the same name as the service. Otherwise the operation is handled
        //as a database operation.
        private MaximoOperation CreateOperation(XElement operation, MaximoObjectServiceReader reader)
        {
            // Only the operation named "Query" plus the key becomes a query operation; every other
            // operation is built as a database operation.
            return operation.Attribute("name").Value == "Query" + ServiceNameKey
                ? new MaximoQueryOperation(operation, Reader, ServiceType)
                : new MaximoDatabaseOperation(operation, Reader, ServiceType);
        }
    }
}
