/*
 * Saves application package user details sent as the POST body, at SharedAccessLevel.Publish.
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
    public class ApplicationPackageSaveUserDetails :
        AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveUserDetails()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveUserDetails";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // No user name or package id is read from the query, unlike the user details read
            // endpoint, which keys on GetUserName. The deserialized
            // SharedApplicationPackageUserDetails object is the only input besides the sitting.
            var userDetails = appContext.MotherShip.Serializer.Deserialize<SharedApplicationPackageUserDetails>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageUserDetails(sitting, userDetails);
        }
    }
}
