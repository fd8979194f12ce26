/*
 * Saves a device from an authenticated POST. The body is deserialized into a SharedDevice and
 * passed with the caller's sitting to BasicAdmin.SaveDevice, whose task is returned.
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
    public class BasicAdminSaveDevice : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveDevice()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The variable named provider holds a SharedDevice, not a provider.
            SharedDevice provider = appContext.MotherShip.Serializer.Deserialize<SharedDevice>(body);
            // Requires SharedAccessLevelNormalUser, set in the constructor. The result is a
            // nullable bool task returned unawaited.
            return appContext.MotherShip.BasicAdmin.SaveDevice(sitting, provider);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveDevice";
        }

        #endregion
    }
}
