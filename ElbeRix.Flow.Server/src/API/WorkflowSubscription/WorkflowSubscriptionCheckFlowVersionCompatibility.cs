/*
 * Answers a POST asking whether a subscriber's flow version is compatible. The subscriber id comes
 * from the query string, the caller's SharedAssemblyVersion is deserialized from the request body,
 * and the workflow subscription service gives the answer.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.WorkflowSubscription
{
    public class WorkflowSubscriptionCheckFlowVersionCompatibility : AsyncBaseHandler<bool?>
    {
        public override Task<FlowServerResponse<bool?>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();
            var subscriberId = context.Request.QueryString.GetSubscriberId();
            var ownVersion = appContext.MotherShip.Serializer.Deserialize<SharedAssemblyVersion>(context.Request.InputStream);

            // The service's task is returned without awaiting it here. The base ProcessRequest
            // awaits it, so its failures and exceptions go through the normal failure handling.
            return appContext.MotherShip.WorkflowSubscription.CheckFlowVersionCompatibility(subscriberId, ownVersion);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "POST";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowSubscriptionCheckFlowVersionCompatibility";
        }
    }
}
