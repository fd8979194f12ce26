using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Implements a <see cref="MaximoReader"/> for WSDL files.
	/// </summary>
	public class MaximoWSDLReader : MaximoReader
	{

		private readonly XNamespace mxws;

		public MaximoWSDLReader(string documentURL) : base(documentURL)
		{
			// The WSDL root must carry a name attribute; it is the service name and forms the mxws
			// namespace.
			this.ServiceName = Document.Root.Attribute("name").Value;
			mxws = $"http://www.ibm.com/maximo/wsdl/{ServiceName}";
		}

		public MaximoWSDLReader(XDocument document) : base(document)
		{
			this.ServiceName = Document.Root.Attribute("name").Value;
			mxws = $"http://www.ibm.com/maximo/wsdl/{ServiceName}";
		}

		#region SERVICE

		/// <summary>
		/// Gets the name of Maximo service this WSDL file describes.
		/// </summary>
		public string ServiceName { get; private set; }

		/// <summary>
		/// Gets the service's port type XML element. Can be used to extract 
		/// a list of operations the of the service.
		/// </summary>
		public XElement GetPortType()
		{
			return Document.Root.Element(xmlns + "portType");
		}

		/// <summary>
		/// Gets the web address to send SOAP request of this service to.
		/// </summary>
		public string GetWebServiceAddress()
		{
			// Throws if the service, port or soap address element is missing from the WSDL.
			return Document.Root.Element(xmlns + "service").Element(xmlns + "port").Element(soap + "address").Attribute("location").Value;
		}

		/// <summary>
		/// Given an XSD elements, gets all the elements of its sequence with the current namespace.
		/// </summary>
		public IEnumerable<XElement> GetXsdElements(XElement xsdElement)
		{
			// Matches on the namespace text within the element's expanded name; for elements
			// outside the xsd namespace it returns null.
			if (xsdElement.Name.ToString().Contains(xsd.ToString()))
			{
				return xsdElement.Element(xsd + "complexType").Element(xsd + "sequence").Elements(xsd + "element");
			}
			return null;
		}

		#endregion

	}
}
