/*
 * Generates and installs a web service connector. The request body is parsed into a
 * WebServiceConnectorGeneratorRequest, a new ConnectorGeneratorService does the work, and its
 * response goes back encoded as Base64. The base handler receives SharedAccessLevel.System from
 * the constructor.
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
    public class ConnectorGeneratorGenerateAndInstallWebServiceConnector : ConnectorHandlerBase<WebServiceConnectorGeneratorRequest, WebServiceConnectorGenerationResponse>
    {
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorGeneratorGenerateAndInstallWebServiceConnector";
        }

        public ConnectorGeneratorGenerateAndInstallWebServiceConnector() : base(SharedAccessLevel.System) { }
        protected override Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            var generator = new ConnectorGeneratorService();
            var request = ParseRequest(body);
            // The service is created per request, and the work runs synchronously; Task.FromResult
            // merely wraps the completed result, so any exception escapes this method directly.
            return Task.FromResult(GetResponseAsBase64String(generator.GenerateAndInstallWebServiceConnector(request)));
        }
    }
}
