/*
 * Records a new help request from an authenticated POST. The body is read through a StreamReader
 * into a SharedHelpRequest and passed to BasicAdmin.SaveHelpRequest along with the sitting.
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
    public class BasicAdminSaveHelpRequest : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        /// <summary>
        /// Requires SharedAccessLevelMaintain, as do the other two help-request handlers, where
        /// most admin handlers require NormalUser.
        /// </summary>
        public BasicAdminSaveHelpRequest()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelMaintain)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            using (StreamReader reader = new StreamReader(body))
            {
                SharedHelpRequest helpRequest = appContext.MotherShip.Serializer.Deserialize<SharedHelpRequest>(reader);
                // The help request comes first and the sitting last, the reverse of most
                // BasicAdmin calls.
                return appContext.MotherShip.BasicAdmin.SaveHelpRequest(helpRequest, sitting);
            }
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveHelpRequest";
        }

        #endregion
    }
}
