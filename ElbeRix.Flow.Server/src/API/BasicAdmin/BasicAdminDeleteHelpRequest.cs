/*
 * Deletes a help request sent as the POST body. Unlike most handlers here, it gives the base
 * handler the Regular access level rather than Administrator. The body is wrapped in a
 * StreamReader, deserialized into a SharedHelpRequest, and passed with the sitting to the
 * BasicAdmin service.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteHelpRequest : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        public BasicAdminDeleteHelpRequest() : base(SharedAccessLevel.Regular) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Disposing the reader also disposes the body stream. This happens when Respond
            // returns, which is after deserialization is done but possibly before the returned
            // task completes.
            using (var sr = new StreamReader(body))
            {
                var request = appContext.MotherShip.Serializer.Deserialize<SharedHelpRequest>(sr);
                return appContext.MotherShip.BasicAdmin.DeleteHelpRequest(request, sitting);
            }
        }

        #endregion////////////////////////////////////////////////

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteHelpRequest";
        }
    }
}
