/*
 * Runs connector tasks for a headless workflow context by forwarding each call to the connector
 * task service, together with per-connector credentials. The constructor indexes credentials and
 * connector authentication entries once, keyed by domain and by connector instance name. The first
 * ExecuteAsync call resolves the application package id for the workflow version through the
 * shared cache resolver and loads that package's connectors. The instance then keeps both and
 * reuses them on every later call. Each call turns the argument space into a read-only dictionary,
 * passes it to the service, and converts the result back into named trinkets.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	public class HeadlessConnectorTaskExecutor : IConnectorTaskExecutor
	{
		private readonly GlobalAppPackageCacheResolver globalAppPackageCacheResolver;
		private readonly ServerSitting sitting;
		private readonly ITreasurer treasurer;
		/// <summary>
		/// Keyed by credential Domain. ToDictionary throws on duplicate domains, and unlike
		/// connectorAuthInfos a null credentials sequence is not accepted.
		/// </summary>
		private readonly Dictionary<string, SharedExternalCredential> credentials;
		private readonly Dictionary<string, SharedConnectorAuthenticationInfo> connectorAuthenticationInfos; // Key is ConnectorInstanceName

		/// <summary>
		/// Null until the first ExecuteAsync call. Once set, the package id and the connector list
		/// are not refreshed, so the workflow version of that first call decides the connectors for
		/// all later calls on this instance.
		/// </summary>
		private Guid? cachedAppPackageId;
		private List<SharedApplicationPackageConnector> cachedAppPackageConnectors;

		public IApplicationPackageConnectorService ApplicationPackageConnectorService { get; }

		public IConnectorTaskService ConnectorTaskService { get; }
		public IWorkflowService WorkflowService { get; }

		public HeadlessConnectorTaskExecutor(
			ServerSitting sitting,
			ITreasurer treasurer,
			GlobalAppPackageCacheResolver globalAppPackageResolver,
			IWorkflowService workflowService,
			IConnectorTaskService connectorTaskService,
			IApplicationPackageConnectorService applicationPackageConnectorService,
			IEnumerable<SharedExternalCredential> credentials,
			IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthInfos)
		{
			this.sitting = sitting;
			this.treasurer = treasurer;
			this.globalAppPackageCacheResolver = globalAppPackageResolver;
			this.credentials = credentials.ToDictionary(c => c.Domain, c => c);

			// A null sequence yields an empty map, so token lookups then return null. Duplicate
			// connector instance names make ToDictionary throw.
			connectorAuthenticationInfos = connectorAuthInfos != null ? connectorAuthInfos.ToDictionary(c => c.ConnectorInstanceName, c => c) : new Dictionary<string, SharedConnectorAuthenticationInfo>();

			ApplicationPackageConnectorService = applicationPackageConnectorService;
			ConnectorTaskService = connectorTaskService;
			WorkflowService = workflowService;
		}

		public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName, string designerLabel, ITrinketSpace arguments, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if (cachedAppPackageId == null)
			{
				var cacheKey = workflowVersion.ToString();

				// The lookup goes through the resolver, keyed by the workflow version as text with
				// a five-minute span; the delegate asks the workflow service for the package id.
				var resolvedPackageId = globalAppPackageCacheResolver.GetOrAddFromCache(cacheKey, () => WorkflowService.GetApplicationPackageIdFromWorkflowVersion(workflowVersion), TimeSpan.FromMinutes(5));

				cachedAppPackageId = resolvedPackageId;
				// An empty Guid or a missing connector service gives an empty connector list
				// without a service call.
				cachedAppPackageConnectors = (cachedAppPackageId == Guid.Empty) || ApplicationPackageConnectorService == null ? new List<SharedApplicationPackageConnector>() : ApplicationPackageConnectorService.GetApplicationPackageConnectors(sitting, cachedAppPackageId.Value);
			}

			var argumentsAsReadonlyDictionary = await arguments.ToReadOnlyDictionary();

			// The password is looked up by matching the connector name against credential domains,
			// and the token by matching the same name against connector instance names; either is
			// null when absent. HeadlessWorkflowExecutionContext reports its ProcessIdentity as
			// null.
			var result = await ConnectorTaskService.ExecuteAsync(sitting, runtimeContext.ProcessIdentity, workflowIdentity, workflowVersion, connectorTaskId, designerLabel, argumentsAsReadonlyDictionary, treasurer, runtimeContext.TableFactory, GetPasswordOrNull(connectorName), GetTokenOrNull(connectorName), cachedAppPackageConnectors, cancellationToken);

			return await result.ToNamedTrinkets();
		}

		private string GetPasswordOrNull(string domain) => credentials.ContainsKey(domain) ? credentials[domain].Password : null;
		private string GetTokenOrNull(string connectorInstanceName) => connectorAuthenticationInfos.ContainsKey(connectorInstanceName) ? connectorAuthenticationInfos[connectorInstanceName].Credential : null;
	}
}
