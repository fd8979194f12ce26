/*
 * Deletes one user's custom property value through an administrator GET request. Both the property
 * name and the user name are read from the query parameters and passed, after the sitting, to the
 * BasicAdmin service.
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
    public class BasicAdminDeleteCustomUserProperty : AsyncAuthenticatedGetHandler<bool?>
    {
        #region Constructor

        public BasicAdminDeleteCustomUserProperty() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The property name is passed before the user name; both come from extensions on the
            // parameter collection, and the task is returned unawaited.
            return appContext.MotherShip.BasicAdmin.DeleteCustomUserProperty(sitting, requestParameters.GetCustomPropertyName(), requestParameters.GetUserName());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteCustomUserProperty";
        }

        #endregion ////////////////////////////////////////////////
    }
}
