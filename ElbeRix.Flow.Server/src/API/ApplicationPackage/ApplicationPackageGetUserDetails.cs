/*
 * Returns application package user details for one user name read from the query parameters,
 * through an authenticated GET at SharedAccessLevel.Publish.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageGetUserDetails :
        AsyncAuthenticatedGetHandler<SharedApplicationPackageUserDetails>
    {
        public ApplicationPackageGetUserDetails()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetUserDetails";

        protected override Task<FlowServerResponse<SharedApplicationPackageUserDetails>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The lookup keys on the user name from GetUserName rather than on a package id. The
            // save endpoint takes the same SharedApplicationPackageUserDetails type from the
            // request body with no query key.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageUserDetails(sitting, requestParameters.GetUserName());
        }
    }
}
