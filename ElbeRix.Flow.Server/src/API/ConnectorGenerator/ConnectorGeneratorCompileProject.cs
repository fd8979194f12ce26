/*
 * Compiles a connector project when asked. The body is parsed into a ProjectCompilationRequest, a
 * fresh ConnectorGeneratorService compiles it, and the result is encoded as a Base64 string. The
 * constructor passes SharedAccessLevel.System to the base handler.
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
    public class ConnectorGeneratorCompileProject : ConnectorHandlerBase<ProjectCompilationRequest, ProjectCompilationResponse>
    {
        protected override string GetPerformanceMeasurementKey()
        {
            return "ConnectorGeneratorCompileProject";
        }

        public ConnectorGeneratorCompileProject() : base(SharedAccessLevel.System) { }
        protected override Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            var generator = new ConnectorGeneratorService();
            var request = ParseRequest(body);
            // The compilation runs synchronously on the calling thread; Task.FromResult only wraps
            // the finished response.
            return Task.FromResult(GetResponseAsBase64String(generator.CompileProject(request)));
        }
    }
}
