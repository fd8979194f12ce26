/*
 * Static helpers around XmlSerializer and IXmlSerializable: cloning an object through its own
 * WriteXml and ReadXml, converting to and from XElement, strings and streams, and reading an
 * optional wrapper element. ReadXmlElement is the building block that the collection readers in
 * XmlSerializableEx rely on.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.WsRuntime
{
	public static class XmlSerializerEx
	{
        public static T XmlSerializeClone<T>(this T source /* объект , является инициатором этого метода*/)
            where T : class, IXmlSerializable
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			// Создаем новый объект
            T sourceClone = Activator.CreateInstance(source.GetType()) as T;
			// The clone is created from the runtime type, which needs a parameterless constructor,
			// and it stays empty until ReadXml fills it.
			XDocument xdoc = new XDocument();
            using (XmlWriter writer = xdoc.CreateWriter())                                  
            {
                // Объект source сериализуется в XmlWriter
                writer.WriteStartElement(source.GetType().Name);
                // The element named after the runtime type takes the place of the root that
                // XmlSerializer would write, so ReadXml later finds the element it expects.
                source.WriteXml(writer);
                writer.WriteEndElement();
            }

            using (XmlReader reader = xdoc.CreateReader())
            {
                // объект sourceClond десериализуется из XmlReader
                // Так мы получаем клон объекта source
                reader.MoveToContent();
                // MoveToContent puts the fresh reader on that wrapper element, where
                // IXmlSerializable.ReadXml expects to start.
                sourceClone.ReadXml(reader);
            }

            return sourceClone;
		}

        public static XElement WriteAsXElement(IXmlSerializable xmlSerializable)
        {
            XDocument doc = new XDocument();
            using (XmlWriter writer = doc.CreateWriter())
            {
                var serializer = new XmlSerializer(xmlSerializable.GetType());
                serializer.Serialize(writer, xmlSerializable);
            }

            return doc.Root;
        }

        public static T ReadFromXElement<T>(this XElement element)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (XmlReader reader = element.CreateReader())
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a root element that does not match T, surfaces as
                // NotSupportedException with the original as inner exception.
                throw new NotSupportedException(string.Format("Unable to read {0} from XElement", typeof(T).Name), ex);
            }
        }

        public static void ReadXmlElement(this XmlReader reader, string startElementName, Action action)
        {
            // IsStartElement moves past whitespace first. A different or missing element leaves
            // the reader there and the action never runs.
            if (!reader.IsStartElement(startElementName))
            {
                return;
            }

            reader.ReadStartElement(startElementName);
            // The action must consume all children and stop on the matching end element, or
            // ReadEndElement throws.
            action();
            reader.ReadEndElement();
        }

        public static string Serialize<T>(
            T source, 
            XmlWriterSettings settings = null)
        {
            StringBuilder sb = new StringBuilder();
            // Because the writer targets a StringBuilder, the XML declaration names utf-16
            // whatever settings.Encoding says.
            using (XmlWriter wr = XmlWriter.Create(sb, settings ?? new XmlWriterSettings()))
            {
                XmlSerializer xsSubmit = new XmlSerializer(typeof(T));
                xsSubmit.Serialize(wr, source);
            }

            return sb.ToString();
        }

        public static void Serialize<T>(
            T source, 
            Stream target,
            XmlWriterSettings settings = null)
        {
            // With default settings CloseOutput is false, so disposing the writer flushes it but
            // leaves target open for the caller.
            using (XmlWriter wr = XmlWriter.Create(target, settings ?? new XmlWriterSettings()))
            {
                XmlSerializer xsSubmit = new XmlSerializer(typeof(T));
                xsSubmit.Serialize(wr, source);
            }
        }

        public static T Deserialize<T>(string source)
        {
            // A null or empty string gives default(T) instead of throwing; the stream overload has
            // no such check.
            if (string.IsNullOrEmpty(source))
                return default(T);

            using (XmlReader reader = XmlReader.Create(new StringReader(source)))
            {
                var xs = new XmlSerializer(typeof(T));
                return (T) xs.Deserialize(reader);
            }
        }

        public static T Deserialize<T>(Stream source)
        {
            using (XmlReader reader = XmlReader.Create(source))
            {
                var xs = new XmlSerializer(typeof(T));
                return (T) xs.Deserialize(reader);
            }
        }
    }
}
