/*
 * A StringDictionary that XmlSerializer can read and write: each entry becomes a Pair element with
 * Name and Value attributes, and reading rebuilds the entries from them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.Helpers;

public class SerializableStringDictionary : StringDictionary, IXmlSerializable
{
    public XmlSchema GetSchema()
    {
        return null;
    }       

    public void ReadXml(System.Xml.XmlReader reader)
    {
        // An empty wrapper holds no pairs, so it is consumed and the method returns at once.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        while (reader.Read() && 
                (reader.NodeType != System.Xml.XmlNodeType.EndElement || reader.LocalName != GetType().Name))
        {
            var key = reader["Name"];

            if (key == null)
            {
                throw new FormatException();
            }

            var value = reader["Value"];
            this[key] = value;
        }

        // Moves past the closing tag.
        reader.Read();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        foreach (DictionaryEntry item in this)
        {
            writer.WriteStartElement("Pair");
            writer.WriteAttributeString("Name", (string)item.Key);
            writer.WriteAttributeString("Value", (string)item.Value);
            writer.WriteEndElement();
        }
    }
}
