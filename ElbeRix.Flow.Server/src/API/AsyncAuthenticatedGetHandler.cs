/*
 * Handles authenticated GET requests. ProcessRequest first runs the inherited sitting and
 * access-level check and returns any failure as the response. Only on success does control reach
 * the subclass's Respond, which gets the app context, the validated sitting, the query string and
 * the response. Subclasses implement only Respond and pass their minimum access level through the
 * constructor.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncAuthenticatedGetHandler<TResult> : AsyncAuthenticatedHandler<TResult>
    {
        /// <summary>
        /// The base stores this level and compares it by order, so a user whose level is below it
        /// is denied.
        /// </summary>
        protected AsyncAuthenticatedGetHandler(SharedAccessLevel requiredAccessLevel) : base(requiredAccessLevel) { }

        /// <summary>
        /// Validates the sitting and access level before Respond; a failure is returned as a
        /// response rather than thrown.
        /// </summary>
        public override async Task<FlowServerResponse<TResult>> ProcessRequest(HttpContextBase context,
            TimeMeasurement timeMeasurement)
        {
            //sitting
            FlowServerFailure failure = CheckSittingAndAccessLevel(context, out ServerSitting sitting);

            // Respond is skipped for any failure the check reports: an inactive or invalid
            // sitting, a reached session limit, too low an access level, or a network restriction.
            if (failure != null)
            {
                return new FlowServerResponse<TResult>(failure);
            }

            // GET handlers receive query string parameters and no body.
            return await Respond(context.GetAppContext(), sitting, context.Request.QueryString, context.Response, timeMeasurement).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs only after the check passes, so sitting is the one the check filled in.
        /// </summary>
        protected abstract Task<FlowServerResponse<TResult>> Respond(IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            TimeMeasurement timeMeasurement);

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }
    }
}
