/*
 * Forwards a POST body as raw text to the WorkflowAdminServer to get operation metadata for a
 * connector service, and returns the resulting string. The body is read completely, then sent
 * along with the connector service id and connector id from the query, the session's login and an
 * empty string. The base handler receives the Regular access level.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorServiceOperationMetadata : AsyncAuthenticatedPostHandler<string>
    {
        #region Constructor

        public BasicAdminGetConnectorServiceOperationMetadata() : base(SharedAccessLevel.Regular) { }

        #endregion ////////////////////////////////////////////////

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetConnectorServiceOperationMetadata";
        }

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            using (var sr = new StreamReader(body))
            {
                // The body is not deserialized here; its text goes to the service exactly as read.
                string input = await sr.ReadToEndAsync().ConfigureAwait(false);
                return await appContext.MotherShip.WorkflowAdminServer.GetConnectorServiceOperationMetadata(sitting, 
                    requestParameters.GetConnectorServiceId(),
                    requestParameters.GetConnectorId(),
                    sitting.Session.Login,
                    "",
                    input).ConfigureAwait(false);
            }
        }
    }
}
