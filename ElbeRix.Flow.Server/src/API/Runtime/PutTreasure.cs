/*
 * Stores an uploaded treasure whose POST body is the raw content, not serialized data. The
 * treasure GUID and the optional process id come from the query.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
    public class PutTreasure : AsyncAuthenticatedPostHandler<string>
    {
        public PutTreasure() : base(SharedAccessLevel.Guest)
        {
        }

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, 
            ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            var treasureGuid = requestParameters.GetTreasureGuid();
            var processId = requestParameters.GetProcessIdOrNull();

            // The runtime server supplies the destination stream, and the callback copies the
            // request body into it. The body is read only inside that callback.
            var result = await appContext.MotherShip.RuntimeServer.PutTreasure(sitting, treasureGuid, processId,
                async s => await body.CopyToAsync(s)).ConfigureAwait(false);

            return result;
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PutTreasure";
        }
    }
}
