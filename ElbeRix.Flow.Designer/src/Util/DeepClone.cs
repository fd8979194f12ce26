using ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Designer.Util
{
    /// <summary>Copies a step configuration by writing it to JSON (with type names) and reading it back.</summary>
    public static class DeepClone
    {
        private static readonly JsonDotNetSerializerWithObjectTypeNameHandling Serializer = new JsonDotNetSerializerWithObjectTypeNameHandling();

        /// <summary>An independent copy of <paramref name="value"/>; null for null.</summary>
        public static T Clone<T>(T value) where T : class =>
            value == null ? null : (T)Serializer.Deserialize(Serializer.Serialize(value), value.GetType());
    }
}
