/*
 * Saves several custom user properties in one authenticated POST. The body is read as a list of
 * SharedCustomUserProperty, and the whole list is handed with the caller's sitting to
 * BasicAdmin.SaveCustomUserProperties.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveCustomUserProperties : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveCustomUserProperties()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole list is deserialized in one call, so all the properties reach the service
            // together. A failure to deserialize stops the request before anything is saved.
            List<SharedCustomUserProperty> properties = appContext.MotherShip.Serializer.Deserialize<List<SharedCustomUserProperty>>(body);
            // The list is passed exactly as deserialized, with no filtering or deduplication here.
            return appContext.MotherShip.BasicAdmin.SaveCustomUserProperties(sitting, properties);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveCustomUserProperties";
        }

        #endregion
    }
}
