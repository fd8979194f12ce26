/*
 * Wraps the base remote calls so every request carries the current session's sitting key and every
 * result passes through Guard. A non-silent call hands the request to the session's
 * ServerBusState, which deals with its failures; a silent call unwraps the response itself and
 * gives default on a failed response or a channel error. The session classes reach the server only
 * through these methods and Param.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// The admin sessions' way to the server: each call carries the session's sitting key, and its failure goes to the
    /// session's <see cref="ServerBusState"/> (a silent call returns the empty result instead of reporting).
    /// </summary>
    public class AdminCaller : RemoteServerBase
    {
        public AdminCaller(IFlowSession flowSession, ServerBusState busState)
            : base(flowSession.FlowClient.CreateRemoteChannel(), flowSession.FlowClient.Serializer)
        {
            FlowSession = flowSession;
            BusState = busState;
        }

        public IFlowSession FlowSession { get; }
        public ServerBusState BusState { get; }

        /// <summary>
        /// Exposes the base's parameter helper publicly so the session classes can call it through
        /// a static import.
        /// </summary>
        public static KeyValuePair<string, string> Param(string key, object value) => P(key, value);

        public Task<T> Get<T>(string path, params KeyValuePair<string, string>[] parameters) => Get<T>(path, false, parameters);

        /// <summary>
        /// Only this overload can be silent; the sitting key is read inside the lambda, when the
        /// request is made, not when the caller is built.
        /// </summary>
        public Task<T> Get<T>(string path, bool silent, params KeyValuePair<string, string>[] parameters)
            => Guard(silent, () => Get<T>(path, (Guid?)FlowSession.SittingKey, parameters));

        public Task<T> Post<T>(string path, object body, params KeyValuePair<string, string>[] parameters)
            => Guard(false, () => Post<T>(path, (Guid?)FlowSession.SittingKey, body, parameters));

        public Task<T> PostText<T>(string path, string text, params KeyValuePair<string, string>[] parameters)
            => Guard(false, () => PostText<T>(path, (Guid?)FlowSession.SittingKey, text, parameters));

        /// <summary>GET whose success answer is raw data, read by <paramref name="reader"/>.</summary>
        public Task<bool> GetData(string path, Func<Stream, Task> reader, params KeyValuePair<string, string>[] parameters)
            => Guard(false, () => SendRaw("GET", path, FlowSession.SittingKey, null, parameters, reader, true, CancellationToken.None));

        /// <summary>POST whose body is raw data written by <paramref name="writer"/>.</summary>
        public Task<T> PostData<T>(string path, Func<Stream, Task> writer, params KeyValuePair<string, string>[] parameters)
            => Guard(false, async () =>
            {
                // Sends the writer's output as the body, then reads the reply as a serialized
                // FlowServerResponse<T>.
                var response = await Channel.SendAsync("POST", path, parameters, Sitting(FlowSession.SittingKey), writer, CancellationToken.None).ConfigureAwait(false);
                return Serializer.Deserialize<FlowServerResponse<T>>(response.Body);
            });

        private async Task<T> Guard<T>(bool silent, Func<Task<FlowServerResponse<T>>> call)
        {
            if (!silent)
            {
                return await BusState.Call(call).ConfigureAwait(false);
            }

            try
            {
                var response = await call().ConfigureAwait(false);
                // Example: a silent Get<List<string>> whose response is unsuccessful returns null;
                // exceptions other than RemoteChannelException still reach the caller.
                return response.IsSuccess ? response.Result : default;
            }
            catch (RemoteChannelException)
            {
                return default;
            }
        }
    }
}
