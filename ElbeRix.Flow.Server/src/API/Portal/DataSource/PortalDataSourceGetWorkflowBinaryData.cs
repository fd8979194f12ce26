/*
 * Streams the binary output of a data-source workflow back to the HTTP client. Respond
 * deserializes a workflow request from the POST body, replaces its external credentials with their
 * decrypted form using the server's RSA key provider, and asks the data-source service for the
 * output as a stream. SendSuccess then writes that output directly into the HTTP response instead
 * of a serialized envelope, and cleans up afterwards.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.Helpers;
using ElbeRix.Flow.Server.Services.Models;
using ElbeRix.Flow.Server.Util;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Server.API.Portal.DataSource
{
	public class PortalDataSourceGetWorkflowBinaryData : AsyncPortalAuthenticatedPostHandler<WorkflowOutputResponse>
	{
		public PortalDataSourceGetWorkflowBinaryData() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalDataSourceGetWorkflowBinaryData";

		protected override async Task<FlowServerResponse<WorkflowOutputResponse>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters,
			Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedDataSourceWorkflowRequest>(body);
			// The decrypted credentials overwrite the encrypted ones on the same request object,
			// which is what the service receives.
			request.ExternalCredentials = request.ExternalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider);

			return new FlowServerResponse<WorkflowOutputResponse>(await appContext.MotherShip.PortalDataSourceService
				.GetWorkflowDataAsStreamAsync(sitting.SittingKey, request).ConfigureAwait(false));
		}

		protected override async Task SendSuccess(WorkflowOutputResponse result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement,
			IAppContext appContext, bool supportGzip)
		{
			try
			{
				await result.WriteWorkflowResponseToHttpResponse(response);
			}
			finally
			{
				// TryClean runs in finally, so the output is released even when writing to the
				// response throws.
				await result.TryClean();
			}
		}
	}
}
