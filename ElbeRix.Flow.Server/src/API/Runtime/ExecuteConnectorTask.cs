/*
 * Runs one connector task for an authenticated caller with Connect access and returns packed
 * content from the runtime server. The body is deserialized into an execution request, and its
 * argument data is wrapped as typed packed content. Monitoring fields are copied onto the
 * diagnostic root context, and an encrypted password is replaced by its plaintext. Everything is
 * then forwarded to ExecuteConnectorTaskAsync, which cannot be cancelled because it receives
 * CancellationToken.None.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class ExecuteConnectorTask : AsyncAuthenticatedPostHandler<PackedContent>
	{
		public ExecuteConnectorTask() : base(SharedAccessLevel.Connect) {}
		
		/// <summary>
		/// Overrides the session-limit check so that it is keyed by both session key and user, by
		/// delegating entirely to the concurrent session entries.
		/// </summary>
		public override bool IsConcurrentSessionLimitReached(IConcurrentSessionEntries concurrentSessionEntries, Guid sessionKey, string user)
		{
			return concurrentSessionEntries.IsConcurrentSessionLimitReached(sessionKey, user);
		}

		protected override async Task<FlowServerResponse<PackedContent>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			Stream body,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			var request = appContext.MotherShip.Serializer.Deserialize<SharedConnectorTaskExecutionRequest>(body);
			var packedContentWithType = PackedContent<TrinketDictionary>.Create(request.Arguments.Data);

			//Log for availability monitoring
			var context = timeMeasurement.RootContext as ServerExecuteConnectorTaskContext;
			if (context != null) {
				context.ConnectorTaskId = request.ConnectorTaskId;
				context.WorkflowVersion = request.WorkflowVersion;
				// Null-conditional access lets a missing sitting or session leave Login null
				// instead of throwing.
				context.Login = sitting?.Session?.Login;
			}
			
			//Decrypt password and set as plaintext
			if (request.IsPasswordEncrypted && !String.IsNullOrEmpty(request.Password))
			{
				if (appContext.MotherShip.RsaKeyProvider.DecryptValue(request.Password).TryGetValue(out var passwordPlainText))
					request.Password = passwordPlainText;
				else
					throw new Exception("Unable to decrypt incoming password");
			}
				
			timeMeasurement.LogContextDebug("Execute connector task arguments: " + request.Arguments?.Data);
			
			// String.Empty fills a positional argument of the runtime call.
			// appContext.HasUserAgent comes from the application context rather than from the
			// request body.
			return await appContext.MotherShip.RuntimeServer.ExecuteConnectorTaskAsync(
				sitting,
				request.WorkflowIdentity,
				request.WorkflowVersion,
				request.ConnectorTaskId,
				String.Empty,
				request.DesignerLabel,
				packedContentWithType,
				request.Password,
				request.IsPasswordEncrypted,
				request.Token,
				request.ExecutionId,
				request.ProcessId,
				request.UseTreasuresForTables,
				request.AllowSQLiteTables,
				appContext.HasUserAgent,
				CancellationToken.None).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "ExecuteConnectorTask";
		}
		    	
    	/// <summary>
    	/// Supplies the context type that the monitoring block in Respond tries to cast the root
    	/// context to.
    	/// </summary>
    	protected override DiagnosticContext GetDiagnosticContext()
		{
			return new ServerExecuteConnectorTaskContext();
		}
	}
}
