/*
 * Shared plumbing for the remote server classes: each helper formats parameters, puts the sitting
 * key in the SITTING_KEY header, hands the request to the channel and turns the answer into a
 * FlowServerResponse. Get, Post and the void variants all go through Send, which serializes an
 * object body, while PostText writes UTF-8 text instead. SendRaw serves handlers that stream raw
 * data on success; it spots a failure document by the failure header or by peeking at the first
 * bytes. Read deserializes the document, wrapping parse errors in RemoteChannelException and a
 * null result in a ServerCrush failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// Calls one server handler and reads its FlowServerResponse document. The sitting key goes in the
    /// SITTING_KEY header, parameters in the query string (GUIDs as short GUIDs, as the server parses them),
    /// a POST body is the serialized value.
    /// </summary>
    public abstract class RemoteServerBase
    {
        protected RemoteServerBase(IRemoteChannel channel, ISerializer serializer)
        {
            // Both dependencies are required, so a null throws at construction rather than on the
            // first call.
            Channel = channel ?? throw new ArgumentNullException(nameof(channel));
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public IRemoteChannel Channel { get; }
        public ISerializer Serializer { get; }

        /// <summary>
        /// A null value yields a null string here, and the channel then drops that parameter.
        /// </summary>
        protected static KeyValuePair<string, string> P(string key, object value) => new KeyValuePair<string, string>(key, Format(value));

        /// <summary>
        /// The sitting key goes as a header, in the same short-GUID form as parameters.
        /// </summary>
        protected static KeyValuePair<string, string>[] Sitting(Guid sittingKey) => new[] { P("SITTING_KEY", sittingKey) };

        public static string Format(object value)
        {
            // Case order matters: Guid and DateTime are both IFormattable and would otherwise land
            // in the invariant-culture branch with their standard formats.
            switch (value)
            {
                case null: return null;
                case Guid guid: return guid.ToShortGuid();
                // bool is not IFormattable, and its ToString gives "True" or "False", so lowercase
                // is written explicitly.
                case bool b: return b ? "true" : "false";
                case DateTime d: return d.ToString("o");
                // Numbers and enums are written invariantly, e.g. 1.5 gives "1.5" even where the
                // current culture uses a comma; an enum gives its name.
                case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        protected Task<FlowServerResponse<T>> Get<T>(string path, Guid? sittingKey, params KeyValuePair<string, string>[] parameters)
            => Send<T>("GET", path, sittingKey, null, false, parameters, CancellationToken.None);

        /// <summary>
        /// hasBody is true even when body is null, so the serializer is still asked to write the
        /// null value.
        /// </summary>
        protected Task<FlowServerResponse<T>> Post<T>(string path, Guid? sittingKey, object body, params KeyValuePair<string, string>[] parameters)
            => Send<T>("POST", path, sittingKey, body, true, parameters, CancellationToken.None);

        /// <summary>POST whose body is the text itself (handlers that read the body with a StreamReader).</summary>
        protected async Task<FlowServerResponse<T>> PostText<T>(string path, Guid? sittingKey, string text, params KeyValuePair<string, string>[] parameters)
        {
            // GetBytes writes no byte order mark, and a null text sends an empty body.
            var response = await Channel.SendAsync("POST", path, parameters, sittingKey.HasValue ? Sitting(sittingKey.Value) : null, async stream =>
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
                await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            }, CancellationToken.None).ConfigureAwait(false);
            return Read<T>(response.Body);
        }

        protected async Task<FlowServerVoidResponse> GetVoid(string path, Guid? sittingKey, params KeyValuePair<string, string>[] parameters)
            => ToVoid(await Get<string>(path, sittingKey, parameters).ConfigureAwait(false));

        protected async Task<FlowServerVoidResponse> PostVoid(string path, Guid? sittingKey, object body, params KeyValuePair<string, string>[] parameters)
            => ToVoid(await Post<string>(path, sittingKey, body, parameters).ConfigureAwait(false));

        /// <summary>
        /// The string result is ignored, and only the failure, if any, is kept.
        /// </summary>
        protected static FlowServerVoidResponse ToVoid(FlowServerResponse<string> response)
            => response.IsFailure ? new FlowServerVoidResponse(response.Failure) : FlowServerVoidResponse.Okay();

        protected async Task<FlowServerResponse<T>> Send<T>(string method, string path, Guid? sittingKey, object body, bool hasBody,
            IEnumerable<KeyValuePair<string, string>> parameters, CancellationToken cancellationToken, IEnumerable<KeyValuePair<string, string>> headers = null)
        {
            // The sitting header comes first, followed by any extra headers such as SESSION_KEY.
            var allHeaders = (sittingKey.HasValue ? Sitting(sittingKey.Value) : Enumerable.Empty<KeyValuePair<string, string>>())
                .Concat(headers ?? Enumerable.Empty<KeyValuePair<string, string>>());
            Func<Stream, Task> writer = null;
            if (hasBody)
            {
                // Serialization writes synchronously into the channel's buffer; the completed task
                // only satisfies the delegate type.
                writer = stream =>
                {
                    Serializer.Serialize(body, stream);
                    return Task.CompletedTask;
                };
            }

            var response = await Channel.SendAsync(method, path, parameters, allHeaders, writer, cancellationToken).ConfigureAwait(false);
            return Read<T>(response.Body);
        }

        /// <summary>
        /// For handlers that answer with raw data on success (treasures, logos): a failure document is read and returned,
        /// otherwise <paramref name="reader"/> gets the data.
        /// </summary>
        protected async Task<FlowServerResponse<T>> SendRaw<T>(string method, string path, Guid? sittingKey, Func<Stream, Task> body,
            IEnumerable<KeyValuePair<string, string>> parameters, Func<Stream, Task> reader, T result, CancellationToken cancellationToken)
        {
            var response = await Channel.SendAsync(method, path, parameters, sittingKey.HasValue ? Sitting(sittingKey.Value) : null, body, cancellationToken).ConfigureAwait(false);
            // Both the header flag and the body peek are checked, so a failure is still caught
            // when the header was lost.
            if (response.IsFailure || IsFailureDocument(response.Body))
            {
                return Read<T>(response.Body);
            }

            // A null reader skips the data, as PutTreasure does.
            if (reader != null)
            {
                await reader(response.Body).ConfigureAwait(false);
            }

            // The caller's placeholder is returned as the success result; nothing from the body
            // fills it.
            return new FlowServerResponse<T>(result);
        }

        /// <summary>
        /// Hosts may drop the (empty) failure header, so a body that is a failure document counts as failure too:
        /// the server writes FlowServerResponse with Result first, then Failure.
        /// </summary>
        private static bool IsFailureDocument(Stream body)
        {
            // Without seeking, the peek could not be undone, so such a body counts as data;
            // HttpRemoteChannel hands back a seekable MemoryStream.
            if (!body.CanSeek)
            {
                return false;
            }

            var start = new byte[64];
            // 64 bytes cover the 26-character prefix checked below, and rewinding lets the
            // document or data be read from the start afterwards.
            var read = body.Read(start, 0, start.Length);
            body.Position = 0;
            var text = System.Text.Encoding.UTF8.GetString(start, 0, read);
            // Ordinal match on the exact serialized start of a response whose Result is null and
            // whose Failure is an object; a document with other spacing or field order does not
            // match.
            return text.StartsWith("{\"Result\":null,\"Failure\":{", StringComparison.Ordinal);
        }

        private FlowServerResponse<T> Read<T>(Stream stream)
        {
            FlowServerResponse<T> result;
            try
            {
                // Any serializer exception, including one caused by a raw-data body, becomes a
                // RemoteChannelException that carries the serializer's message.
                result = Serializer.Deserialize<FlowServerResponse<T>>(stream);
            }
            catch (Exception e)
            {
                throw new RemoteChannelException("The server answered with an unreadable document: " + e.Message, e);
            }

            // A null deserialization result becomes a ServerCrush failure instead of a null
            // response.
            return result ?? new FlowServerResponse<T>(ServerFailure.ServerCrush("Empty response."));
        }
    }
}
