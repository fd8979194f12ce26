/*
 * Maps one column of the service response to the column name the user sees, and round-trips both
 * names through XML.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElbeRix.Flow.WsRuntime
{
    public class WsResponseColumn : IXmlSerializable
    {
        #region XML TAGS

        private const string XmlTagServiceColumn = "ServiceColumnName";
        private const string XmlTagUserColumn = "UserColumnName";

        #endregion

        /// <summary>
        /// Column name of web service response node.
        /// </summary>
        public string ServiceColumnName { get; set; }

        /// <summary>
        /// User column name.
        /// </summary>
        public string UserColumnName { get; set; }

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the two elements in the same order WriteXml writes them; stored XML with the order
        /// swapped makes ReadElementString fail.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializerEx.ReadXmlElement(reader, GetType().Name, () =>
            {
                ServiceColumnName = reader.ReadElementString(XmlTagServiceColumn);
                UserColumnName = reader.ReadElementString(XmlTagUserColumn);
            });
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString(XmlTagServiceColumn, ServiceColumnName);
            writer.WriteElementString(XmlTagUserColumn, UserColumnName);
        }
        #endregion
    }
}
