/*
 * Returns portal tab view models for the current sitting through an authenticated GET at
 * SharedAccessLevel.Publish.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageGetPortalTabs :
        AsyncAuthenticatedGetHandler<IEnumerable<TabBaseViewModel>>
    {
        public ApplicationPackageGetPortalTabs()
            : base(SharedAccessLevel.Publish)
        { }
        
        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetPortalTabs";

        protected override Task<FlowServerResponse<IEnumerable<TabBaseViewModel>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // No package id is read here, so this handler does not narrow the tabs to one package.
            // The save endpoint, by contrast, stores tabs against a package id as a list of Guids.
            return appContext.MotherShip.ApplicationPackageServer.GetPortalTabs(sitting);
        }
    }
}
