using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     This class represents the Maximo instance itself, and allows for connecting to Maximo Objects Structures,
    ///     Enterprise Services or Standard Services. It can also scan for the respectve web Services.
    /// </summary>
    public class MaximoInput
    {
        /// <summary>
        /// Maps each web service name to its source kind, as reported by the registry service.
        /// </summary>
        private readonly Dictionary<string, string> serviceReference;

        /// <summary>
        ///     Instantiates a Instance.
        /// </summary>
        /// <param name="address">The Maximo Adress given in the Form http://maximohost:port</param>
        public MaximoInput(string address)
        {
            Address = address;

            serviceReference = new Dictionary<string, string>();

            // The constructor calls the registry service over the network, so creating an instance
            // fails if the registry is unreachable.
            GetAvailableServices();
        }

        /// <summary>
        ///     The Maximo Adress the Maximo Instance is running on, in the Form http://maximohost:port.
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        ///     The respective service names of the Webservices running on thie Maximo instance.
        /// </summary>
        public IEnumerable<string> Services { get; private set; }

        /// <summary>
        ///     Returns a respective Maximo Object Structure Service with the given service name.
        /// </summary>
        /// <param name="serviceName">The service name e.g. MXASSET for the Assets</param>
        /// <returns>The respective Maximo Object Structure Service</returns>
        public MaximoService GetService(string serviceName)
        {
            if (serviceReference.ContainsKey(serviceName))
            {
                // Every service's WSDL is expected under the same path on the instance address.
                var fileName = Address + "/meaweb/wsdl/";

                // Enterprise services go through the object service class as well, differing only
                // by the enterprise flag.
                if (serviceReference[serviceName] == "Object Structure Service")
                    return new MaximoObjectService(fileName + serviceName + ".wsdl", false);
                if (serviceReference[serviceName] == "Enterprise Service")
                    return new MaximoObjectService(fileName + serviceName + ".wsdl", true);
                if (serviceReference[serviceName] == "Standard Service")
                    return new MaximoStandardService(fileName + serviceName + ".wsdl");
            }

            // This is reached both for unknown names and for known names whose source kind matches
            // none of the three strings above.
            throw new ArgumentException("No such Service found", nameof(serviceName));
        }

        //uses the MXWSREGISTRY Webservice to scan for available Serivces and write them into a dictionary
        //key: wsname value: sourceformat
        private void GetAvailableServices()
        {
            // The registry service is itself an object structure service, so it is read with the
            // non-enterprise reader.
            var registryService = new MaximoObjectService(Address + "/meaweb/wsdl/MXWSREGISTRY.wsdl", false);

            var rawWebservice = new MaximoSOAPWebClient(registryService.GetOperation("Query").CreateSOAPEnvelope(),
                $"{Address}/meaweb/services/MXWSREGISTRY");

            var registryResponse = rawWebservice.SendSOAPRequest("mxintadm", "<password>", "processDocument");

            XNamespace max = "http://www.ibm.com/maximo";

            var responseReader = new MaximoSOAPResponseReader(registryResponse);

            var serviceList = new List<string>();

            foreach (var element in responseReader.GetWebService())
            {
                // Entries named SYSTEM are skipped, so they can never be requested through
                // GetService.
                if (element.Element(max + "WSNAME").Value == "SYSTEM") continue;

                // Dictionary.Add throws if the registry lists the same name twice.
                serviceReference.Add(element.Element(max + "WSNAME").Value, element.Element(max + "SOURCE").Value);
                serviceList.Add(element.Element(max + "WSNAME").Value);
            }

            Services = serviceList;
        }
    }
}
