using System;
using System.IO;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Turns objects into text and back.
    /// </summary>
    public interface ISerializer
    {
        string Serialize(object value);

        /// <summary>
        /// Writes to the stream and leaves it open.
        /// </summary>
        void Serialize(object value, Stream stream);

        /// <summary>
        /// Writes to the writer and flushes it; the writer stays open.
        /// </summary>
        void Serialize(object value, TextWriter writer);

        /// <summary>
        /// Null or empty text gives the type's default.
        /// </summary>
        T Deserialize<T>(string text);

        T Deserialize<T>(Stream stream);
        T Deserialize<T>(TextReader reader);
        object Deserialize(string text, Type type);
    }

    /// <summary>
    /// A serializer that records each object's type in the text, so objects come back as their own types.
    /// </summary>
    public interface ISerializerWithObjectTypeNameHandling : ISerializer
    {
    }

    /// <summary>
    /// Finds the type an unpacked value names.
    /// </summary>
    public interface IUnpackingTypeResolver
    {
        /// <summary>
        /// The type, or null when no loaded type has that name.
        /// </summary>
        Type ResolveType(string typeName);
    }

    /// <summary>
    /// Turns objects into plain values (dictionaries of strings to values, lists, strings, numbers, booleans, null)
    /// that a writer can write, and back. The packing context gives the services objects need when unpacked.
    /// </summary>
    public abstract class Formatter
    {
        public abstract object Format(object value, PackingContext context);
        public abstract object Unformat(object formatted, Type type, PackingContext context);
    }

    /// <summary>
    /// Writes plain values (see Formatter) as text and reads them back.
    /// </summary>
    public abstract class Writer
    {
        public abstract string Write(object formatted);
        public abstract object Read(string text);
    }
}

namespace ElbeRix.Framework.Serialization
{
    public static class SerializerExtensions
    {
        /// <summary>
        /// A copy that shares nothing with the original: serialized and read back.
        /// </summary>
        public static T DeepClone<T>(this ISerializer serializer, T value) => serializer.Deserialize<T>(serializer.Serialize(value));
    }
}
