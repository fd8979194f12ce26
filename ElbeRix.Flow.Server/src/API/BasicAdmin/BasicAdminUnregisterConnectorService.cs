/*
 * Unregisters a connector service from an authenticated POST. The body is deserialized into a
 * SharedConnectorConfiguration, and BasicAdmin.UnregisterConnectorService is called with it and
 * the caller's sitting. The string result is awaited and returned.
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
    public class BasicAdminUnregisterConnectorService : AsyncAuthenticatedPostHandler<string>
    {
        #region Constructors

        public BasicAdminUnregisterConnectorService()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole connector configuration is taken from the body, with no ids read from the
            // request parameters as the relay handler does.
            SharedConnectorConfiguration config = appContext.MotherShip.Serializer.Deserialize<SharedConnectorConfiguration>(body);
            // The call is awaited, so any exception it raises is thrown from inside Respond.
            return await appContext.MotherShip.BasicAdmin.UnregisterConnectorService(sitting, config).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminUnregisterConnectorService";
        }

        #endregion
    }
}
