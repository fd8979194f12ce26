/*
 * Three POST handlers forward portal execution requests to the portal execution service. Each one
 * deserializes its own request type from the body. The two run handlers also decrypt the external
 * credentials with the RSA key provider before calling the service. Creating a server object
 * returns the Guid the service produces, while both run handlers await completion and then return
 * a plain okay response that carries no data.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Portal.Execution
{
	public class PortalExecutionCreateServerObject : AsyncPortalAuthenticatedPostHandler<Guid>
	{
		public PortalExecutionCreateServerObject() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalExecutionCreateServerObject";

		protected override async Task<FlowServerResponse<Guid>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedPortalWorkflow>(body);

			// The awaited Guid is the only payload returned to the client.
			return new FlowServerResponse<Guid>(await appContext.MotherShip.PortalExecutionService.CreateServerObject(request).ConfigureAwait(false));
		}
	}

	/// <summary>
	/// Its string response type matches FlowServerVoidResponse.Okay, which is returned once the
	/// machine workflow run has been awaited.
	/// </summary>
	public class PortalExecutionRunMachineWorkflow : AsyncPortalAuthenticatedPostHandler<string>
	{
		public PortalExecutionRunMachineWorkflow() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalExecutionRunMachineWorkflow";

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedPortalWorkflowExecution>(body);
			// The decrypted credentials replace the encrypted ones on the request before it
			// reaches the service.
			request.ExternalCredentials = request.ExternalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider);

			await appContext.MotherShip.PortalExecutionService.RunMachineWorkflowAsync(request).ConfigureAwait(false);

			// An exception from the service leaves through the await above, so reaching this line
			// means the run call completed.
			return FlowServerVoidResponse.Okay();
		}
	}

	/// <summary>
	/// Works like the machine-workflow handler, but asks the service to run the workflow with a
	/// transient user.
	/// </summary>
	public class PortalExecutionRunWorkflowWithTransientUser : AsyncPortalAuthenticatedPostHandler<string>
	{
		public PortalExecutionRunWorkflowWithTransientUser() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalExecutionRunWorkflowWithTransientUser";

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body,
			HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedPortalWorkflowExecution>(body);
			// The same credential decryption as for machine workflows is applied before the
			// service call.
			request.ExternalCredentials = request.ExternalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider);

			await appContext.MotherShip.PortalExecutionService.RunWorkflowWithTransientUserAsync(request).ConfigureAwait(false);

			return FlowServerVoidResponse.Okay();
		}
	}
}
