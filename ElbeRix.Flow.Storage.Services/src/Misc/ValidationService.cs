/*
 * Request runner for the NServiceKit host that checks the caller's session before every request
 * and logs failures. OnBeforeExecute reads the SITTING_KEY header and asks the remote
 * authentication server to validate it. A missing key, or a response that is not a success, aborts
 * the request with an HTTP 500 error. HandleException logs the exception, then returns the base
 * handling's result.
 */
using System;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Json;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.WebHost.Endpoints;
using System.Web.Configuration;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    public class ValidationService<T> : ServiceRunner<T>
    {
        private readonly INcLogger _logger;

        /// <summary>
        /// One remote client is created per runner instance, aimed at the flowServerAddress app
        /// setting and using JSON serialization.
        /// </summary>
        private readonly RemoteAuthenticationServer remoteAuthenticator = new RemoteAuthenticationServer(
            new WebChannelProvider().CreateRemoteChannel(WebConfigurationManager.AppSettings.Get("flowServerAddress"), false),
            new JsonDotNetSerializer(),
            new NullDiagnosticConfiguration());

        public ValidationService(IAppHost appHost, ActionContext actionContext, INcLogger logger)
            : base(appHost, actionContext)
        {
            _logger = logger;
        }

        public override void OnBeforeExecute(IRequestContext requestContext, T request)
        {
            var sittingKey = requestContext.GetHeader("SITTING_KEY");

            if (string.IsNullOrEmpty(sittingKey))
            {
                throw new HttpError(500, "WebInvalidSittingException", "The session is no longer valid. You must sign in again.");
            }

            // The remote call runs as a thread-pool task while the request thread blocks for its
            // result. Guid.Parse throws FormatException when the header is not a GUID.
            var response = System.Threading.Tasks.Task.Run(() =>
            {
                return remoteAuthenticator.ValidateSitting(Guid.Parse(sittingKey));
            }).GetAwaiter().GetResult();


            if (!response.IsSuccess)
            {
                throw new HttpError(500, "WebInactiveSittingException", "Someone has logged in using the same account on a different device.");
            }
        }

        public override object HandleException(IRequestContext requestContext, T request, Exception ex)
        {
            _logger.LogError("ElbeRix.Flow.Storage.Services exception", ex);
            return base.HandleException(requestContext, request, ex);
        }
    }
}
