/*
 * Returns the collection of basic application package records for the current sitting through an
 * authenticated GET that reads no request parameters.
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
    public class ApplicationPackageGetBasicCollection : AsyncAuthenticatedGetHandler<List<SharedApplicationPackageBasic>>
    {
        /// <summary>
        /// Basic is passed here, whereas every other handler in this folder passes Publish or Edit,
        /// so this is the one package endpoint built at that level.
        /// </summary>
        public ApplicationPackageGetBasicCollection()
            : base(SharedAccessLevel.Basic)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetBasicCollection";

        protected override Task<FlowServerResponse<List<SharedApplicationPackageBasic>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageBasicCollection(sitting);
        }
    }
}
