/*
 * Generates and installs a REST connector on request. The body is parsed into a
 * RestServiceConnectorGeneratorRequest, handed to a new ConnectorGeneratorService, and the
 * generation response is returned as a Base64 string. SharedAccessLevel.System is passed to the
 * base handler.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.ConnectorGenerator
{
    public class ConnectorGeneratorGenerateAndInstallRestConnector : ConnectorHandlerBase<RestServiceConnectorGeneratorRequest, RestServiceConnectorGenerationResponse>
    {
        public ConnectorGeneratorGenerateAndInstallRestConnector() : base(SharedAccessLevel.System) { }
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorGeneratorGenerateAndInstallRestConnector";
        }

        protected override Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            var generator = new ConnectorGeneratorService();
            var request = ParseRequest(body);
            // Generation and installation finish before this returns; the task is already complete
            // when the caller receives it, and a failure is thrown directly rather than carried by
            // the task.
            return Task.FromResult(GetResponseAsBase64String(generator.GenerateAndInstallRestConnector(request)));
        }
    }
}
