using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     Base class for specific Maximo Services.
    /// </summary>
    public abstract class MaximoService
    {
        /// <summary>
        /// Each constructor builds its own WSDL reader, so an address-based service loads the WSDL
        /// again for every reader it creates.
        /// </summary>
        internal MaximoService(string address) : this(address, new MaximoWSDLReader(address))
        {
        }

        internal MaximoService(string wsdlAddress, XDocument wsdlDocument) : this(wsdlAddress,
            new MaximoWSDLReader(wsdlDocument))
        {
        }

        internal MaximoService(string wsdlAddress, MaximoWSDLReader reader)
        {
            WsdlAddress = wsdlAddress;
            WsdlReader = reader;

            ServiceName = WsdlReader.ServiceName;
        }

        /// <summary>
        ///     An XDocument containing a WSDL description of the Service.
        /// </summary>
        public XDocument Document => WsdlReader.Document;

        private MaximoWSDLReader WsdlReader { get; set; }

        /// <summary>
        ///     The address the WSDL is located.
        /// </summary>
        public string WsdlAddress { get; private set; }

        /// <summary>
        ///     The address the Web Service can be called.
        /// </summary>
        public string SoapAddress
        {
            get
            {
                // Services can report localhost as their address; that host is swapped for the
                // host of the WSDL address so the call reaches the server.
                var wsdladdress = WsdlReader.GetWebServiceAddress();
                if (wsdladdress.Contains("localhost"))
                {
                    var uri = new Uri(WsdlAddress);
                    // Replace changes every "localhost" substring, including any that are not the
                    // host part.
                    wsdladdress = wsdladdress.Replace("localhost", uri.Host);
                }

                return wsdladdress;
            }
        }

        /// <summary>
        ///     The name of the Service.
        /// </summary>
        public string ServiceName { get; protected set; }

        /// <summary>
        ///     The type of service (Enterprise, Object, Standard)
        /// </summary>
        public string ServiceType { get; protected set; }
    }
}
