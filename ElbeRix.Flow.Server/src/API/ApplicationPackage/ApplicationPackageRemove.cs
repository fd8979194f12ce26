/*
 * Removes one application package, chosen by the package id in the query parameters, through a GET
 * handler at SharedAccessLevel.Publish rather than a POST handler.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;


namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageRemove : AsyncAuthenticatedGetHandler<bool?>
    {
        public ApplicationPackageRemove()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageRemove";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            
            // The bool? task from the package server is returned unchanged, and this handler runs
            // no checks of its own before the removal.
            return appContext.MotherShip.ApplicationPackageServer.RemoveApplicationPackage(sitting, requestParameters.GetApplicationPackageId());
        }
    }
}
