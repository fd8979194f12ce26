/*
 * Returns distribution updates for one subscriber and one server object. The subscriber id and
 * server object id are read from the query string, and GetDistributionUpdates on the subscription
 * component is reached through the app context taken from the HTTP context.
 */
namespace ElbeRix.Flow.Server.API.WorkflowSubscription
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC.WorkflowSubscription;

    using Framework.Diagnostic;


    public class WorkflowSubscriptionGetUpdates
        : AsyncBaseHandler<IEnumerable<SharedDistributedVersion>>
    {
        /// <summary>
        /// This class overrides ProcessRequest directly instead of Respond. No access level is
        /// passed to a base constructor, and no sitting is handed to the call.
        /// </summary>
        public override Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> ProcessRequest(
            System.Web.HttpContextBase context,
            TimeMeasurement timeMeasurement)
        {
            var subscriberId = context.Request.QueryString.GetSubscriberId();
            var serverObjectId = context.Request.QueryString.GetServerObjectId();

            return context
                .GetAppContext()
                .MotherShip
                .WorkflowSubscription
                .GetDistributionUpdates(subscriberId, serverObjectId);
        }

        public override string GetExpectedHttpMethodType()
        {
            // States that this handler expects GET, which matches reading its values from the
            // query string.
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowSubscriptionGetUpdates";
        }
    }
}
