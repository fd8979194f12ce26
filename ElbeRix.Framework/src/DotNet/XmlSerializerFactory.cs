/*
 * Serializes and deserializes T as XML, casting each read result to T. The serializer lives in a
 * static field of the generic class, so each T gets its own, built on first use and shared by
 * every later call.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ElbeRix.Framework.DotNet
{
    /// <summary>
    /// XML serialization of T with one XmlSerializer built once per type.
    /// </summary>
    public static class XmlSerializerFactory<T>
    {
        /// <summary>
        /// Built once per closed type T by the runtime's static initialization.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));

        public static void Serialize(TextWriter writer, T value) => Serializer.Serialize(writer, value);
        public static void Serialize(Stream stream, T value) => Serializer.Serialize(stream, value);
        public static void Serialize(XmlWriter writer, T value) => Serializer.Serialize(writer, value);
        public static T Deserialize(TextReader reader) => (T)Serializer.Deserialize(reader);
        public static T Deserialize(Stream stream) => (T)Serializer.Deserialize(stream);
        public static T Deserialize(XmlReader reader) => (T)Serializer.Deserialize(reader);
    }
}
