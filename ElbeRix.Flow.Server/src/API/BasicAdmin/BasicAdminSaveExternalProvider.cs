/*
 * Saves an external provider from an authenticated POST. The body is wrapped in a StreamReader and
 * deserialized into a SharedExternalProvider, which goes to BasicAdmin.SaveExternalProvider with
 * the caller's sitting.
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
    public class BasicAdminSaveExternalProvider : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveExternalProvider()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Disposing the StreamReader also closes the body stream. Deserialization finishes
            // before the using block ends, but the returned task may still run after the reader is
            // gone.
            using (StreamReader reader = new StreamReader(body))
            {
                SharedExternalProvider provider = appContext.MotherShip.Serializer.Deserialize<SharedExternalProvider>(reader);
                return appContext.MotherShip.BasicAdmin.SaveExternalProvider(sitting, provider);
            }
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // The key says "PostExternalProvider" while the class says "SaveExternalProvider", so
            // search for this string to find its measurements.
            return "BasicAdminPostExternalProvider";
        }

        #endregion
    }
}
