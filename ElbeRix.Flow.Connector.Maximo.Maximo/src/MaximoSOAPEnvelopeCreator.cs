/*
 * Builds the empty SOAP 1.1 envelope shared by request writers: an Envelope root declaring soap,
 * xsi and xsd prefixes with an empty Body, which subclasses fill with their request.
 */
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    abstract class MaximoSOAPEnvelopeCreator
    {
        protected XElement body;

        protected XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
        protected XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
        protected XNamespace xsd = "http://www.w3.org/2001/XMLSchema";
        protected XNamespace maximo = "http://www.ibm.com/maximo";

        public string ServiceName { get; internal set; }
        public XDocument SoapDoc { get; private set; }

        internal MaximoSOAPEnvelopeCreator(string serviceName)
        {
            ServiceName = serviceName;

            // Runs inside the base constructor, so body exists before any derived constructor body
            // adds the request element.
            CreateEnv();
        }

        private void CreateEnv()
        {
            SoapDoc = new XDocument(
                new XElement(soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                    new XAttribute(XNamespace.Xmlns + "xsd", xsd)
                    )
                    );

            body = new XElement(soap + "Body");

            SoapDoc.Root.Add(body);

        }


        /// <summary>
        /// Each subclass decides which header attributes its request element carries.
        /// </summary>
        protected abstract void AddStandardAttributes(XElement requestElement);
    }
}
