/*
 * Lists user profiles of one user type. The type name is taken from the request parameters and
 * parsed into SharedUserType, then passed with the sitting to GetUsersByType, whose task is
 * returned.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;
    using Communication.DC.Administration;

    using Framework.Diagnostic;

    using DC;


    public class WorkflowAdminGetUsersByType
        : AsyncAuthenticatedGetHandler<IEnumerable<SharedUserProfile>>
    {
        public WorkflowAdminGetUsersByType()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Enum.Parse is case-sensitive here and throws if USER_TYPE is missing or names no
            // member. It also accepts a numeric string, so a value such as "7" converts to
            // SharedUserType even when no member has that value.
            var userType = (SharedUserType)Enum.Parse(typeof(SharedUserType), requestParameters["USER_TYPE"]);

            return appContext.MotherShip.WorkflowAdminServer.GetUsersByType(sitting, userType);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetUsersByType";
        }
    }
}
