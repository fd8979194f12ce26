/*
 * Returns the application package role trees for the current sitting through an authenticated GET
 * at SharedAccessLevel.Publish.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageGetRoleTrees :
        AsyncAuthenticatedGetHandler<IEnumerable<SharedApplicationPackageRoleTrees>>
    {
        public ApplicationPackageGetRoleTrees()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetRoleTrees";

        protected override Task<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // Only the sitting is passed, with no package id taken from the query. The role group
            // save endpoint, however, writes against a package id with a List of SharedRoleTree.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageRoleTrees(sitting);
        }
    }
}
