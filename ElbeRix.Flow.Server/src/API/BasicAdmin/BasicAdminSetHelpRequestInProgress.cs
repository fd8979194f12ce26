/*
 * Marks a help request as in progress from an authenticated POST. The body is read through a
 * StreamReader into a SharedHelpRequest and passed to BasicAdmin.SetHelpRequestInProgress with the
 * sitting last.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSetHelpRequestInProgress : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        /// <summary>
        /// Requires SharedAccessLevelMaintain, the same level as saving and taking over help
        /// requests.
        /// </summary>
        public BasicAdminSetHelpRequestInProgress()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelMaintain)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Disposing the reader closes the body stream. Deserialization completes before the
            // block exits, and the service task is returned from inside it.
            using (StreamReader reader = new StreamReader(body))
            {
                SharedHelpRequest helpRequest = appContext.MotherShip.Serializer.Deserialize<SharedHelpRequest>(reader);
                return appContext.MotherShip.BasicAdmin.SetHelpRequestInProgress(helpRequest, sitting);
            }
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSetHelpRequestInProgress";
        }

        #endregion
    }
}
