/*
 * Handles an administrator POST that removes an external provider. The body is deserialized into a
 * SharedExternalProvider, which the BasicAdmin service receives together with the caller's
 * sitting. The handler awaits that call and returns its response.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteExternalProvider : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminDeleteExternalProvider() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteExternalProvider";
        }

        protected override async Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Deserialization completes before the delete call starts.
            var provider = appContext.MotherShip.Serializer.Deserialize<SharedExternalProvider>(body);
            // Awaiting with ConfigureAwait(false) resumes without the captured request context.
            return await appContext.MotherShip.BasicAdmin.DeleteExternalProvider(sitting, provider).ConfigureAwait(false);
        }

        #endregion ////////////////////////////////////////////////
    }
}
