/*
 * Sets the lock status of one application package at SharedAccessLevel.Publish. It combines the
 * package id from the query parameters with lock details deserialized from the POST body.
 */
using System.Collections.Specialized;
using System.IO;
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
    public class ApplicationPackageSetLockStatus : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSetLockStatus()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSetLockStatus";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The body is deserialized before the package id is read. SetPackageLockStatus then
            // receives the sitting, the package id and the lock details in that order.
            var lockStatusParams = appContext.MotherShip.Serializer.Deserialize<SharedApplicationPackageLockDetails>(body);
            var applicationPackageId = requestParameters.GetApplicationPackageId();
            return appContext.MotherShip.ApplicationPackageServer.SetPackageLockStatus(sitting, applicationPackageId, lockStatusParams);
        }
    }
}
