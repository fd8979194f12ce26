/*
 * Creates headless execution contexts for server-side workflow runs, holding the services,
 * credentials and options it receives and handing them to each new
 * HeadlessWorkflowExecutionContext. Each call builds a fresh treasurer for the given process
 * identity and lets the injected modifier wrap or replace it. It also decides, per workflow
 * version, whether tables use SQLite. Language is fixed to English and no user roles are supplied.
 * Only the overload without an application package id is supported; the other one throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Util;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	public class HeadlessContextCreator : ICanCreateExecutionContexts
	{
		private readonly NoneStatics _noneStatics;
		private readonly ServerSitting _sitting;
		private readonly IEnumerable<SharedConnectorAuthenticationInfo> _connectorAuthenticationInfos;
		private readonly List<SharedExternalCredential> _additionalCredentials;
		private readonly bool _storeTablesInMemory;
		private readonly bool _allowSQLiteTables;
		private readonly string _accessToken;
		private readonly IWorkflowService _workflowService;
		private readonly IEventRegistrerService _eventRegistrerService;
		private readonly IBasicAdminService _basicAdminService;
		private readonly IUserService _userService;
		private readonly IConnectorTaskService _connectorTaskService;
		private readonly IApplicationPackageConnectorService _applicationPackageConnectorService;
		private readonly Func<IServerTreasurer, IServerTreasurer> _modifyDefaultTreasurer;
		private readonly GlobalAppPackageCacheResolver _globalAppPackageCacheResolver;

		public HeadlessContextCreator(NoneStatics noneStatics, IWorkflowService workflowService, IBasicAdminService basicAdminService, IEventRegistrerService eventRegistrerService, IUserService userService,
			IApplicationPackageConnectorService applicationPackageConnectorService,
			IConnectorTaskService connectorTaskService, ServerSitting sitting, IEnumerable<SharedExternalCredential> additionalCredentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos,
			bool storeTablesInMemory, bool allowSQLiteTables, string accessToken, Func<IServerTreasurer, IServerTreasurer> modifyDefaultTreasurer, GlobalAppPackageCacheResolver globalAppPackageCacheResolver)
		{
			_noneStatics = noneStatics;
			_sitting = sitting;
			// A null sequence becomes an empty list. Both sequences are copied to lists here, so
			// later changes to the caller's sequences do not reach the created contexts.
			// additionalCredentials, by contrast, must not be null, because ToList throws on it.
			_connectorAuthenticationInfos = connectorAuthenticationInfos != null ? connectorAuthenticationInfos.ToList() : new List<SharedConnectorAuthenticationInfo>();
			_additionalCredentials = additionalCredentials.ToList();
			_storeTablesInMemory = storeTablesInMemory;
			_allowSQLiteTables = allowSQLiteTables;
			_modifyDefaultTreasurer = modifyDefaultTreasurer;
			_globalAppPackageCacheResolver = globalAppPackageCacheResolver;

			// A null token becomes an empty string, so the contexts always receive a non-null
			// AccessToken.
			_accessToken = accessToken ?? string.Empty;
			_workflowService = workflowService;
			_eventRegistrerService = eventRegistrerService;
			_basicAdminService = basicAdminService;
			_userService = userService;
			_connectorTaskService = connectorTaskService;
			_applicationPackageConnectorService = applicationPackageConnectorService;
		}

		public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause)
		{
			// SQLite tables need both the creator-wide permission and the workflow header flag.
			// When _allowSQLiteTables is false, && short-circuits and the header is never fetched.
			// Example: permission true and header false gives false.
			var useSQLiteTables = _allowSQLiteTables && _workflowService.GetDesignerWorkflowHeader(workflowVersion).UseSQLiteTables;

			// The treasurer is created for the given process identity and then passed through
			// _modifyDefaultTreasurer, which must not be null. The new context assigns its own
			// execution identity in its constructor.
			return new ValueTask<IExecutionContext>(new HeadlessWorkflowExecutionContext(_noneStatics.PackingKit, _workflowService, _eventRegistrerService, _basicAdminService, _userService, _connectorTaskService, _applicationPackageConnectorService, _sitting,
				_modifyDefaultTreasurer(_noneStatics.CreateTreasurer(_sitting, processIdentity)), "en", Enumerable.Empty<string>(), _additionalCredentials, _connectorAuthenticationInfos, _storeTablesInMemory, useSQLiteTables, _accessToken, _globalAppPackageCacheResolver));
		}

		public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause)
		{
			// Contexts tied to an application package id are not supported by this creator, so
			// callers of this overload receive NotSupportedException.
			throw new NotSupportedException();
		}
		/// <summary>
		/// Each call returns a new random Guid, so uniqueness rests on randomness rather than on
		/// any record of issued identities.
		/// </summary>
		public Guid CreateUniqueExecutionIdentity() => Guid.NewGuid();
	}
}
