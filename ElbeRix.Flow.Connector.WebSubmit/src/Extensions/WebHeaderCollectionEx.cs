/*
 * Converts a WebHeaderCollection to and from a "Headers" XML element. Each header is stored as a
 * "Header" element, with its name in a Name attribute and its value as text. Serialize and
 * Deserialize wrap this as a string round trip.
 */
using System;
using System.Data;
using System.Net;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.WebSubmit.Extensions
{
#nullable enable
    public static class WebHeaderCollectionEx
    {
        internal static XElement ToXElement(this WebHeaderCollection headers)
        {
            XElement retVal = new XElement("Headers");

            foreach (string header in headers.AllKeys)
            {
                // The indexer returns all values of a repeated header joined by commas, so they
                // are stored and restored as one combined value.
                retVal.Add(new XElement("Header",
                    new XAttribute("Name", header),
                    headers[header]
                    )
                    );
            }

            return retVal;
        }

        public static WebHeaderCollection FromXElement(XElement headersEl)
        {
            WebHeaderCollection retVal = new WebHeaderCollection();

            if (headersEl.Name.LocalName != "Headers")
            {
                throw new DataException(String.Format("Expected 'Headers' root node, got '{0}'", headersEl.Name.LocalName));
            }

            // Every child element is read whatever its name, and an element without a Name
            // attribute is skipped. Add appends, so a repeated name adds to that header's existing
            // values.
            foreach (XElement headerEl in headersEl.Elements())
            {
                XAttribute name = headerEl.Attribute("Name");

                if (name != null)
                {
                    retVal.Add(name.Value, headerEl.Value);
                }
            }

            return retVal;
        }

        public static object Serialize(this WebHeaderCollection headers)
        {
            return ToXElement(headers).ToString();
        }

        public static WebHeaderCollection Deserialize(object serializedHeaders)
        {
            return FromXElement(XElement.Parse(serializedHeaders.ToString()));
        }
    }
}
