using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     A base class for all Maximo Readers.
    /// </summary>
    public abstract class MaximoReader
    {
        /// <summary>
        /// These namespaces are set in the constructor and used by the derived readers.
        /// </summary>
        protected XNamespace max;

        protected XNamespace soap;
        protected XNamespace soap12;
        protected XNamespace xmlns;
        protected XNamespace xsd;
        protected XNamespace xsi;

        /// <summary>
        ///     Initiates a Maximo Reader from a web address.
        /// </summary>
        /// <param name="documentURL">A web address as a string.</param>
        public MaximoReader(string documentURL) : this(XDocument.Load(documentURL))
        {
        }

        /// <summary>
        ///     Instantiates a Maximo reader from a XDocument.
        /// </summary>
        /// <param name="document">A XDocument containing the service description.</param>
        public MaximoReader(XDocument document)
        {
            Document = document;

            xmlns = "http://schemas.xmlsoap.org/wsdl/";
            soap = "http://schemas.xmlsoap.org/wsdl/soap/";
            soap12 = "http://schemas.xmlsoap.org/wsdl/soap12/";
            xsd = "http://www.w3.org/2001/XMLSchema";
            xsi = "http://www.w3.org/2001/XMLSchema-instance";
            max = "http://www.ibm.com/maximo";
        }

        /// <summary>
        ///     The XDocument contining the information of the Maximo Service.
        /// </summary>
        public XDocument Document { get; protected set; }

        /// <summary>
        ///     Prints a xElements Name and Attribute to the console.
        /// </summary>
        protected void PrintNameAndType(XElement element)
        {
            // This throws if the element has no name or type attribute.
            Console.WriteLine("    " + element.Attribute("name").Value + "  " + element.Attribute("type").Value);
        }
    }
}
