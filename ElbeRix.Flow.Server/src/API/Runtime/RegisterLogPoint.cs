/*
 * Registers a log point for a workflow. Respond deserializes the POST body into a log point, reads
 * the workflow identity from the query, awaits the runtime server's registration and returns its
 * string response.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class RegisterLogPoint: AsyncAuthenticatedPostHandler<string>
	{
		public RegisterLogPoint() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, 
			ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// The serializer reads the body stream directly, without the StreamReader that
			// ReportCheckpoint wraps around it.
			var evt = appContext.MotherShip.Serializer.Deserialize<SharedLogPoint>(body);
			return await appContext.MotherShip.RuntimeServer.RegisterLogPoint(sitting, requestParameters.GetWorkflowIdentity(), evt).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "RegisterLogPoint";
		}
	}
}
