using System.IO;
using ElbeRix.Framework.Json.Serialization;
using ElbeRix.Framework.Json.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.Serialization
{
    /// <summary>
    /// An object stored with a format version, able to read an older version of itself.
    /// </summary>
    public interface IBcSerializable
    {
        int Version { get; set; }
        IBcSerializable GetFromPreviousVersion(BcJObject jObject);
    }
}

namespace ElbeRix.Framework.Json.Utility
{
    /// <summary>
    /// Stored JSON of an older format version.
    /// </summary>
    public class BcJObject
    {
        public BcJObject(JObject jObject)
        {
            JObject = jObject;
        }

        public JObject JObject { get; }

        public int Version => JObject.Value<int?>(nameof(IBcSerializable.Version)) ?? 0;

        public T Value<T>(string name) => JObject[name] == null ? default : JObject[name].ToObject<T>();
    }
}

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    /// <summary>
    /// Base of versioned stored objects; the constructor of a derived class sets the current Version.
    /// </summary>
    public abstract class BcObject : IBcSerializable
    {
        public int Version { get; set; }

        public abstract IBcSerializable GetFromPreviousVersion(BcJObject jObject);
    }

    /// <summary>
    /// JSON that stays readable across versions: a versioned object stored by an older version is read through
    /// its GetFromPreviousVersion.
    /// </summary>
    public static class BcSerializer
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault();

        public static string Serialize(object value) => JsonConvert.SerializeObject(value);

        public static T Deserialize<T>(string json) => Deserialize<T>(new StringReader(json));

        public static T Deserialize<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 4096, true))
            {
                return Deserialize<T>(reader);
            }
        }

        public static T Deserialize<T>(TextReader reader)
        {
            var token = JToken.ReadFrom(new JsonTextReader(reader));
            if (token.Type == JTokenType.Null)
                return default;
            if (typeof(IBcSerializable).IsAssignableFrom(typeof(T)) && token is JObject jObject
                && System.Activator.CreateInstance(typeof(T), true) is IBcSerializable current)
            {
                var stored = new BcJObject(jObject);
                if (stored.Version < current.Version)
                    return (T)current.GetFromPreviousVersion(stored);
            }
            return token.ToObject<T>(Serializer);
        }
    }
}
