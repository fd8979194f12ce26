/*
 * Returns the list of SharedConnectorSpecies that the BasicAdmin service yields for the caller's
 * sitting, on an administrator GET request. No query parameter is read, and the service task is
 * returned without awaiting.
 */
using System.Collections.Generic;
using System.Web;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorSpecies : AsyncAuthenticatedGetHandler<List<SharedConnectorSpecies>>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminGetConnectorSpecies() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        protected override Task<FlowServerResponse<List<SharedConnectorSpecies>>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetConnectorSpecies(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // Fixed key for performance measurement.
            return "BasicAdminGetConnectorSpecies";
        }
    }
}
