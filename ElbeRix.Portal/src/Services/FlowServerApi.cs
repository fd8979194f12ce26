using System;
using System.Collections.Generic;
using System.Threading;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Framework.Json;

namespace ElbeRix.Portal.Services
{
    /// <summary>
    /// The portal's calls to the Flow server's Portal API (api/Portal/...): the user's SITTING_KEY and the
    /// server's SSO common secret (SECRET_TOKEN) go as headers, GET parameters in the query string,
    /// POST bodies as JSON; a failure the server answers with is thrown.
    /// </summary>
    public class FlowServerApi : RemoteServerBase
    {
        private readonly string commonSecret;

        public FlowServerApi(string serverAddress, string commonSecret)
            : base(new WebChannelProvider().CreateRemoteChannel(serverAddress), new JsonDotNetSerializer())
        {
            this.commonSecret = commonSecret ?? string.Empty;
        }

        /// <param name="handler">The handler's path under api/Portal, e.g. "Monitoring/PortalMonitoringGetApplications".</param>
        public T GetResult<T>(string handler, Guid sittingKey, params KeyValuePair<string, string>[] parameters)
            => Call<T>("GET", handler, sittingKey, null, false, parameters);

        public T PostResult<T>(string handler, Guid sittingKey, object body)
            => Call<T>("POST", handler, sittingKey, body, true, new KeyValuePair<string, string>[0]);

        public static KeyValuePair<string, string> Parameter(string key, object value) => P(key, value);

        private T Call<T>(string method, string handler, Guid sittingKey, object body, bool hasBody, KeyValuePair<string, string>[] parameters)
        {
            var response = Send<T>(method, "api/Portal/" + handler, sittingKey, body, hasBody, parameters, CancellationToken.None, new[] { P("SECRET_TOKEN", commonSecret) })
                .GetAwaiter().GetResult();
            if (response.IsFailure)
            {
                throw new InvalidOperationException($"The Flow server refused {handler}: {response.Failure}");
            }

            return response.Result;
        }
    }
}
