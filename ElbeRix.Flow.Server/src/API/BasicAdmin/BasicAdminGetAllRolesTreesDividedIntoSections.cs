/*
 * Returns the role trees that the BasicAdmin service's GetAllRolesTreesDividedIntoSections yields
 * for the caller's sitting, on an administrator GET request. No query parameter is used, and the
 * service task is returned unawaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{   
    public class BasicAdminGetAllRolesTreesDividedIntoSections : AsyncAuthenticatedGetHandler<IEnumerable<SharedRoleTree>>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminGetAllRolesTreesDividedIntoSections() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetAllRolesTreesDividedIntoSections(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // The performance key is shorter than the class name: BasicAdminGetRoleTrees.
            return "BasicAdminGetRoleTrees";
        }

        #endregion ////////////////////////////////////////////////
    }
}
