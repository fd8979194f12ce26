/*
 * Replaces the licence file. The POST body is deserialized as a single string with the mother
 * ship's serializer. That string and the sitting then go to the environment configuration server,
 * whose nullable bool task is returned as is.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Environment
{
    // ReSharper disable once UnusedMember.Global - API method
    public class EnvironmentUpdateLicenceFile : AsyncAuthenticatedPostHandler<bool?>
    {
        public EnvironmentUpdateLicenceFile() : base(SharedAccessLevel.Admin)
        {
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, DC.ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole body becomes one string before the server call, so the update only starts
            // once deserialization has finished.
            var licence = appContext.MotherShip.Serializer.Deserialize<string>(body);
            return appContext.MotherShip.EnvironmentConfigurationServer.UpdateLicenceFile(sitting, licence);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "EnvironmentUpdateLicenceFile";
        }
    }
}
