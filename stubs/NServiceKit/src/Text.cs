// Stand-in for NServiceKit.Text (NServiceKit is not served): JSON (de)serialization handed on to
// Newtonsoft.Json, per-type serialize functions (JsConfig<T>.SerializeFn), and JSON calls over WebClient.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace NServiceKit.Text
{
    public static class JsonSerializer
    {
        /// <summary>
        /// Output follows Newtonsoft.Json's defaults, so null properties are written and dates come
        /// out in ISO 8601 form, unlike NServiceKit.Text, which by default leaves null properties
        /// out and writes dates as \/Date(...)\/.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new SerializeFnConverter() } };

        /// <summary>JSON of <paramref name="value"/>; null for null.</summary>
        public static string SerializeToString<T>(T value)
        {
            return value == null ? null : JsonConvert.SerializeObject(value, Settings);
        }

        /// <summary>The value of <paramref name="json"/>; default for a null or blank string.</summary>
        public static T DeserializeFromString<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json, Settings);
        }

        internal static object DeserializeFromString(string json, Type type)
        {
            return string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject(json, type, Settings);
        }
    }

    /// <summary>Per-type settings; <see cref="SerializeFn"/> writes a value of <typeparamref name="T"/> as the string it returns (null writes null).</summary>
    public static class JsConfig<T>
    {
        private static Func<T, string> serializeFn;

        public static Func<T, string> SerializeFn
        {
            get => serializeFn;
            set
            {
                serializeFn = value;
                SerializeFnConverter.Functions[typeof(T)] = value == null ? null : new Func<object, string>(o => value((T)o));
            }
        }
    }

    internal sealed class SerializeFnConverter : JsonConverter
    {
        internal static readonly ConcurrentDictionary<Type, Func<object, string>> Functions = new ConcurrentDictionary<Type, Func<object, string>>();

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return Functions.TryGetValue(Nullable.GetUnderlyingType(objectType) ?? objectType, out var fn) && fn != null;
        }

        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            var text = value == null ? null : Functions[value.GetType()](value);
            if (text == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteValue(text);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public static class JsonExtensions
    {
        public static T FromJson<T>(this string json)
        {
            return JsonSerializer.DeserializeFromString<T>(json);
        }

        /// <summary>GETs <paramref name="url"/> and returns the JSON body; <paramref name="requestFilter"/> may add headers. HTTP errors throw WebException.</summary>
        public static string GetJsonFromUrl(this string url, Action<HttpWebRequest> requestFilter = null)
        {
            return Send(url, "GET", null, requestFilter);
        }

        public static string PostJsonToUrl(this string url, object data, Action<HttpWebRequest> requestFilter = null)
        {
            return Send(url, "POST", data, requestFilter);
        }

        public static string PutJsonToUrl(this string url, object data, Action<HttpWebRequest> requestFilter = null)
        {
            return Send(url, "PUT", data, requestFilter);
        }

        private static string Send(string url, string method, object data, Action<HttpWebRequest> requestFilter)
        {
            using (var client = new FilteredWebClient(requestFilter) { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.Accept] = "application/json";
                if (method == "GET")
                {
                    return client.DownloadString(url);
                }

                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(url, method, JsonSerializer.SerializeToString(data) ?? string.Empty);
            }
        }

        private sealed class FilteredWebClient : WebClient
        {
            private readonly Action<HttpWebRequest> requestFilter;

            public FilteredWebClient(Action<HttpWebRequest> requestFilter)
            {
                this.requestFilter = requestFilter;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                if (requestFilter != null && request is HttpWebRequest httpRequest)
                {
                    requestFilter(httpRequest);
                }

                return request;
            }
        }
    }
}
