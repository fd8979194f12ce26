/*
 * Deletes a custom property through an administrator GET request. The property name is taken from
 * the query parameters and passed with the caller's sitting to the BasicAdmin service.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteCustomProperty : AsyncAuthenticatedGetHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminDeleteCustomProperty() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The name comes from the GetCustomPropertyName extension on the parameter collection,
            // and the service task is returned without awaiting.
            return appContext.MotherShip.BasicAdmin.DeleteCustomProperty(sitting, requestParameters.GetCustomPropertyName());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteCustomProperty";
        }

        #endregion ////////////////////////////////////////////////
    }
}
