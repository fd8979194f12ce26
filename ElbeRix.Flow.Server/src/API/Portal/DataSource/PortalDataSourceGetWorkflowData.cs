/*
 * Runs a data-source workflow from a POST body and returns its result as JSON. Respond
 * deserializes the request, decrypts its external credentials with the RSA key provider and awaits
 * the data-source service. SendSuccess wraps the result in a FlowServerResponse again and hands it
 * to SerializeResponseToStream. That method chooses between the time-measurement serializer and a
 * shared Newtonsoft serializer carrying a decimal converter, and writes straight to the response
 * output stream.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.Helpers;
using ElbeRix.Flow.Server.Util;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.Portal.DataSource
{
	public class PortalDataSourceGetWorkflowData : AsyncPortalAuthenticatedPostHandler<SharedDataSourceWorkflowResponse>
	{
		public PortalDataSourceGetWorkflowData() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalDataSourceGetWorkflowData";

		protected override async Task<FlowServerResponse<SharedDataSourceWorkflowResponse>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters,
			Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedDataSourceWorkflowRequest>(body);
			// The decrypted credentials replace the encrypted ones before the service call, so the
			// service sees them in plain form.
			request.ExternalCredentials = request.ExternalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider);

			return new FlowServerResponse<SharedDataSourceWorkflowResponse>(await appContext.MotherShip.PortalDataSourceService
				.GetWorkflowDataAsync(sitting.SittingKey, request).ConfigureAwait(false));
		}

		protected override Task SendSuccess(SharedDataSourceWorkflowResponse result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement,
			IAppContext appContext, bool supportGzip)
		{
			// The whole FlowServerResponse envelope is serialized, not the bare result, so the
			// result is wrapped here.
			var flowServerResponse = new FlowServerResponse<SharedDataSourceWorkflowResponse>(result);

			return SerializeResponseToStream(appContext, flowServerResponse, response, timeMeasurement);
		}

		/// <summary>
		/// Created once and shared by every request through this handler; its DecimalConverter
		/// decides how decimal values in the response are written.
		/// </summary>
		private static readonly JsonSerializer NewtonsoftSerializer = new JsonSerializer
		{
			Converters =
			{
				new DecimalConverter()
			}
		};

		private static async Task SerializeResponseToStream<T>(IAppContext appContext, FlowServerResponse<T> flowServerResponse, HttpResponseBase httpResponse,
			TimeMeasurementNetworkServer timeMeasurement)
		{
			// The measurement is stopped before any output is written.
			timeMeasurement.Stop();
			// With BufferOutput on, ASP.NET holds the written JSON in its buffer rather than
			// sending it to the client piece by piece.
			httpResponse.BufferOutput = true;
			httpResponse.ContentType = "application/json";

			if (timeMeasurement.MeasurementNetworkOption == TimeMeasurementNetworkOption.SendTimeMeasurement)
			{
				// here we send TimeMeasurement so we must measure how much is spent on serialization so the stream must be created anyway
				appContext.MotherShip.TypeNameHandler.Serialize(flowServerResponse, httpResponse.OutputStream);
			}
			else
			{
				// The StreamWriter has no using block of its own; disposing jsonWriter closes it
				// together with the output stream.
				var writer = new StreamWriter(httpResponse.OutputStream, Encoding.UTF8);
				using (var jsonWriter = new JsonTextWriter(writer)) // closes the sream as default. That is what we want
				{
					NewtonsoftSerializer.Serialize(jsonWriter, flowServerResponse);
					await jsonWriter.FlushAsync().ConfigureAwait(false); // flush JsonWriter buffers to StreamWriter buffers
					await writer.FlushAsync().ConfigureAwait(false); // flush StreamWriter buffers to the stream (HTTP response stream)
				}
			}

			// This close covers the time-measurement branch; in the other branch disposing the
			// JSON writer has already closed the stream.
			httpResponse.OutputStream.Close();
		}
	}
}
