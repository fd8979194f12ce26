/*
 * Provides JSON serializers over Json.NET and a writer that reads JSON back into plain values.
 * JsonDotNetSerializer builds one JsonSerializer from settings, and its subclasses differ only in
 * the settings they pass: type names on objects, or given converters. Every Serialize overload
 * ends in the TextWriter one and every generic Deserialize in the TextReader one; the stream
 * overloads use UTF-8 and leave the caller's stream open. JsonDotNetWriter turns JSON text into
 * dictionaries, lists and primitive values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ElbeRix.Framework.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json
{
    /// <summary>
    /// JSON over Json.NET with its default settings (members by name, enums as numbers, ISO dates).
    /// </summary>
    public class JsonDotNetSerializer : ISerializer
    {
        /// <summary>
        /// Written streams get no byte-order mark; the readers still detect one when present.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private readonly JsonSerializer _serializer;

        public JsonDotNetSerializer() : this(new JsonSerializerSettings())
        {
        }

        /// <summary>
        /// Protected so subclasses choose the settings; the serializer is created once here and
        /// reused by all calls.
        /// </summary>
        protected JsonDotNetSerializer(JsonSerializerSettings settings)
        {
            _serializer = JsonSerializer.Create(settings);
        }

        public string Serialize(object value)
        {
            using (var writer = new StringWriter())
            {
                Serialize(value, writer);
                return writer.ToString();
            }
        }

        public void Serialize(object value, Stream stream)
        {
            // leaveOpen is true, so disposing the writer does not close the caller's stream.
            using (var writer = new StreamWriter(stream, Utf8, 4096, true))
                Serialize(value, writer);
        }

        public void Serialize(object value, TextWriter writer)
        {
            _serializer.Serialize(writer, value);
            // Flushing pushes buffered text into a StreamWriter's stream before it is disposed,
            // and makes a caller's writer hold the whole JSON on return.
            writer.Flush();
        }

        /// <summary>
        /// Null or empty text gives default(T), null for references and zero for numbers, without
        /// parsing.
        /// </summary>
        public T Deserialize<T>(string text) => string.IsNullOrEmpty(text) ? default : Deserialize<T>(new StringReader(text));

        public T Deserialize<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Utf8, true, 4096, true))
                return Deserialize<T>(reader);
        }

        public T Deserialize<T>(TextReader reader)
        {
            // CloseInput false keeps the TextReader open, so the caller's stream stays open
            // through the Stream overload.
            using (var json = new JsonTextReader(reader) { CloseInput = false })
                return _serializer.Deserialize<T>(json);
        }

        /// <summary>
        /// Same empty-text rule as the generic overloads, returning null.
        /// </summary>
        public object Deserialize(string text, Type type)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            using (var json = new JsonTextReader(new StringReader(text)))
                return _serializer.Deserialize(json, type);
        }
    }

    /// <summary>
    /// JSON that names the .NET type of every object ("$type"), so it reads back as the same types.
    /// </summary>
    public class JsonDotNetSerializerWithObjectTypeNameHandling : JsonDotNetSerializer, ISerializerWithObjectTypeNameHandling
    {
        /// <summary>
        /// TypeNameHandling.Objects adds "$type" to JSON objects but not to arrays.
        /// </summary>
        public JsonDotNetSerializerWithObjectTypeNameHandling() : base(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects })
        {
        }
    }

    /// <summary>
    /// JSON of runtime values: the given converters (the engine's trinket converter) write and read them.
    /// </summary>
    public class JsonTrinketSerializer : JsonDotNetSerializer
    {
        /// <summary>
        /// With no converters given, the settings match the base class defaults.
        /// </summary>
        public JsonTrinketSerializer(params JsonConverter[] converters) : base(new JsonSerializerSettings { Converters = converters.ToList() })
        {
        }
    }

    /// <summary>
    /// Writes formatted values (dictionaries, lists, strings, numbers, booleans, null) as JSON and reads them back.
    /// </summary>
    public class JsonDotNetWriter : Writer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonDotNetWriter(JsonSerializerSettings settings = null)
        {
            // Null settings mean Json.NET's defaults.
            _settings = settings ?? new JsonSerializerSettings();
        }

        public override string Write(object formatted) => JsonConvert.SerializeObject(formatted, _settings);

        public override object Read(string text)
        {
            // DateParseHandling.None keeps date-like strings as strings, and
            // FloatParseHandling.Decimal reads 1.10 as decimal 1.10 instead of a double.
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return ToPlain(JToken.Load(reader));
        }

        /// <summary>
        /// Recurses over the token tree. Example: {"a":[1,null]} becomes a dictionary whose "a"
        /// holds a list of 1 (a long) and null.
        /// </summary>
        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                        dictionary[property.Name] = ToPlain(property.Value);
                    return dictionary;
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
