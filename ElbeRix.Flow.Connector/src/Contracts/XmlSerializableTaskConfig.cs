using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The settings of a connector step that write themselves as XML (IXmlSerializable): the
    /// step's command element holds them.
    /// </summary>
    public abstract class XmlSerializableTaskConfig : IXmlSerializable
    {
        public abstract XmlSchema GetSchema();

        public abstract void ReadXml(XmlReader reader);

        public abstract void WriteXml(XmlWriter writer);

        /// <summary>Reads the settings from a command element; null (a new step) leaves them as they are.</summary>
        public void ReadXElement(XElement elementOrNull)
        {
            if (elementOrNull != null)
            {
                ReadXElementImpl(elementOrNull);
            }
        }

        protected abstract void ReadXElementImpl(XElement element);

        public XElement WriteXElement()
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                new XmlSerializer(GetType()).Serialize(writer, this);
            }

            return document.Root;
        }
    }
}
