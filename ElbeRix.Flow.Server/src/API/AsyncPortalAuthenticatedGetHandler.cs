/*
 * Handles GET requests for portal-authenticated handlers. A request must pass the common secret
 * check and then the sitting and access-level check; only then is it handed to Respond with the
 * resolved sitting, the query string and the response.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncPortalAuthenticatedGetHandler<TResult> : AsyncAuthenticatedGetHandler<TResult>
    {
        protected AsyncPortalAuthenticatedGetHandler(SharedAccessLevel requiredAccessLevel) : base(requiredAccessLevel)
        {
        }
        
        public override async Task<FlowServerResponse<TResult>> ProcessRequest(System.Web.HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // Validates the common secret
            ServerSitting serverSitting = null;
            // The ?? chain runs CheckSittingAndAccessLevel only when the secret check returned
            // null, so serverSitting stays null whenever the secret check fails.
            var failure = CheckCommonSecret(context)
                          ?? CheckSittingAndAccessLevel(context, out serverSitting);

            if (failure == null)
            {
                return await Respond(context.GetAppContext(), serverSitting, context.Request.QueryString, context.Response, timeMeasurement).ConfigureAwait(false);
            }
            else
            {
                return new FlowServerResponse<TResult>(failure);
            }
        }
    }
}
