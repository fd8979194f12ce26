/*
 * Json.NET converter for decimal that writes whole values as integers and reads numeric tokens
 * back into decimal.
 */
using System;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Server.Helpers
{
    public class DecimalConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var d = (decimal)value;

            // A zero remainder means no fractional part: 5.00m is written as 5, while 2.5m stays
            // 2.5. Whole values outside the long range make the cast throw OverflowException.
            if (d % 1 == 0)
            {
                writer.WriteValue((long)d);
                return;
            }

            writer.WriteValue(d);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only integer and float tokens are accepted; strings and null raise
            // InvalidOperationException.
            if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float)
            {
                return Convert.ToDecimal(reader.Value);
            }
            else
            {
                throw new InvalidOperationException("Unknown token type for decimal json converter");
            }
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches exactly decimal, so CanConvert does not claim nullable decimal members.
            return objectType == typeof(decimal);
        }
    }
}
