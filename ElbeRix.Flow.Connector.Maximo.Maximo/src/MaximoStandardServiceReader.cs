/*
 * Finds, in a standard service's WSDL schema, the changeStatus element and the key fields that
 * identify a record. Both searches match names built from the service name, which the base reader
 * takes from the root's name attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Implements a <see cref="MaximoReader"/> for standard service WSDL files.
	/// </summary>
	public class MaximoStandardServiceReader : MaximoWSDLReader
	{

		public MaximoStandardServiceReader(string address) : base(address)
		{ } // No action required for Standard services.

		public MaximoStandardServiceReader(XDocument document) : base(document)
		{

		}

		public XElement GetStandardChangeStatus()
		{
			XElement schema = Document.Root.Element(xmlns + "types").Element(xsd + "schema");
			foreach (XElement e in schema.Elements(xsd + "element"))
			{
				// The lowercased name is compared, so ABC matches abcchangeStatus; null is
				// returned when nothing matches.
				if (e.Attribute("name").Value == (ServiceName.ToLower() + "changeStatus"))
				{
					return e;
				}
			}
			return null;
		}

		public IEnumerable<XElement> GetStandardChangeStatusInputs()
		{
			XElement schema = Document.Root.Element(xmlns + "types").Element(xsd + "schema");
			foreach (XElement e in schema.Elements(xsd + "complexType"))
			{
				// The key type keeps the original casing, for example ABCKeyType. Its sequence's
				// elements become the service's parameters, and null is returned when none match.
				if (e.Attribute("name").Value == (ServiceName + "KeyType"))
				{
					return e.Element(xsd + "sequence").Elements(xsd + "element");
				}
			}
			return null;
		}

	}
}
