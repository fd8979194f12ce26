/*
 * Streams a distribution update for a subscriber over GET. The subscriber id and the server object
 * version id come from the query string, and the subscription service hands the update as a stream
 * that is copied straight into the response output.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.WorkflowSubscription
{
    public class WorkflowSubscriptionGetUpdate : AsyncBaseHandler<bool?>
    {
        public override Task<FlowServerResponse<bool?>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();
            var subscriberId = context.Request.QueryString.GetSubscriberId();
            var serverObjectVersionId = context.Request.QueryString.GetServerObjectVersionId();
            return appContext.MotherShip.WorkflowSubscription.GetDistributionUpdate(subscriberId, serverObjectVersionId, s => s.CopyToAsync(context.Response.OutputStream));
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowSubscriptionGetUpdate";
        }

        /// <summary>
        /// Writes nothing on success because ProcessRequest has already copied the update into the
        /// output stream, and the base SendSuccess would write a JSON envelope after it. Failures
        /// still go through the base JSON failure path.
        /// </summary>
        protected override Task SendSuccess(bool? result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
        {
            return Task.CompletedTask;
        }
    }
}
