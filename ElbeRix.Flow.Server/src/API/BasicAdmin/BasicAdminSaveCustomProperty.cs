/*
 * Saves one custom property from an authenticated POST. The body is deserialized into a
 * SharedCustomProperty and passed together with the caller's sitting to
 * BasicAdmin.SaveCustomProperty. The nullable bool task is returned unawaited.
 */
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
    public class BasicAdminSaveCustomProperty : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveCustomProperty()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body stream is passed straight to the serializer with no reader, as in most
            // handlers here.
            SharedCustomProperty customProperty = appContext.MotherShip.Serializer.Deserialize<SharedCustomProperty>(body);
            // The sitting comes first in this call, whereas the help-request calls take it last.
            return appContext.MotherShip.BasicAdmin.SaveCustomProperty(sitting, customProperty);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveCustomProperty";
        }

        #endregion
    }
}
