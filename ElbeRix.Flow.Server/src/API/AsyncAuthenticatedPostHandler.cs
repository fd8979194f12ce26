/*
 * Handles authenticated POST requests the same way as the GET handler, but Respond also receives
 * the raw request body stream. ProcessRequest runs the inherited sitting and access-level check
 * first and returns any failure as the response. Only on success does it call the subclass's
 * Respond with the app context, the validated sitting, the query string, the body stream and the
 * response.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncAuthenticatedPostHandler<TResult> : AsyncAuthenticatedHandler<TResult>
    {
        /// <summary>
        /// The base stores the required level and compares it by order, so callers with any higher
        /// level also pass.
        /// </summary>
        protected AsyncAuthenticatedPostHandler(SharedAccessLevel requiredAccessLevel) : base(requiredAccessLevel){}

        /// <summary>
        /// Rejects the request before the body stream is read when the sitting or access level
        /// check fails.
        /// </summary>
        public override async Task<FlowServerResponse<TResult>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            //sitting
            FlowServerFailure failure = CheckSittingAndAccessLevel(context, out ServerSitting sitting);

            if (failure != null)
            {
                return new FlowServerResponse<TResult>(failure);
            }

            // POST handlers receive the query string and the raw request body stream.
            return await Respond(context.GetAppContext(), sitting, context.Request.QueryString, context.Request.InputStream, context.Response, timeMeasurement).ConfigureAwait(false);
        }

        /// <summary>
        /// The body stream is passed on unread, and the implementation decides how to read and
        /// parse it; sitting is the one filled in by the successful check.
        /// </summary>
        protected abstract Task<FlowServerResponse<TResult>> Respond(IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            HttpResponseBase response,
            TimeMeasurement timeMeasurement);

        public override string GetExpectedHttpMethodType()
        {
            // This is the method name the handler expects, matching the "GET" of its counterpart.
            return "POST";
        }
    }
}
