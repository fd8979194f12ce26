/*
 * Returns the administrator content display settings for a GET request. It calls the BasicAdmin
 * service's GetAdminContentDisplaySettingsGroups with the caller's sitting, and nothing from the
 * query is read.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{   
    public class BasicAdminGetAdminDisplaySettings : AsyncAuthenticatedGetHandler<SharedAdminContentDisplaySettings>
    {
        #region Constructor

        /// <summary>
        /// The constructor is protected, so this class is built only through a derived type or
        /// reflection; it hands the base the Administrator access level.
        /// </summary>
        protected BasicAdminGetAdminDisplaySettings() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////
        
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetAdminDisplaySettings";
        }

        protected override Task<FlowServerResponse<SharedAdminContentDisplaySettings>> Respond(IAppContext appContext, ServerSitting sitting, 
            System.Collections.Specialized.NameValueCollection requestParameters, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetAdminContentDisplaySettingsGroups(sitting);
        }
    }
}
