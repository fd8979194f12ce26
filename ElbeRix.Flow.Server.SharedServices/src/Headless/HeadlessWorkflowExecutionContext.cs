/*
 * Supplies the runtime environment for a workflow executed on the server without a user interface.
 * The constructor builds headless implementations of the engine's collaborator interfaces from the
 * services handed over by HeadlessContextCreator, and it chooses the table storage. Formatting,
 * writing and type resolution all come from one packing context created from the given kit. The
 * context gives itself a new execution identity. It has no process, parent or child contexts, and
 * it reports itself as a server background client that is not offline-capable.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.TypeConverters;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.Headless
{
	internal class HeadlessWorkflowExecutionContext : IExecutionContext, ICanCreateExecutionContexts, IPackingKit
	{
		private readonly ServerSitting _sitting;
		private readonly ITreasurer _treasurer;
		private readonly string _languageCode;
		private readonly bool _useSQLite;

		private readonly PackingContext _packingContext;

		/// <summary>
		/// Subscribing throws NotSupportedException. Unsubscribing does nothing, so removing a
		/// handler never fails.
		/// </summary>
		public event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished
		{
			add => throw new NotSupportedException();
			remove { }
		}

		public HeadlessWorkflowExecutionContext(IPackingKit packingKit, IWorkflowService workflowService, IEventRegistrerService eventRegistrerService, IBasicAdminService basicAdminService, IUserService userService,
			IConnectorTaskService connectorTaskService,
			IApplicationPackageConnectorService applicationPackageConnectorService,
			ServerSitting sitting, ITreasurer treasurer, string languageCode, IEnumerable<string> roles, IEnumerable<SharedExternalCredential> additionalCredentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, bool storeTablesInMemory, bool useSQLite, string accessToken, GlobalAppPackageCacheResolver globalAppPackageCacheResolver)
		{
			// Created first from the incoming kit. Formatter, Writer and TypeResolver all read
			// from it, and CreatePackingContext reuses them.
			_packingContext = packingKit.CreatePackingContext();

			_sitting = sitting;
			_treasurer = treasurer;
			_languageCode = languageCode;
			_useSQLite = useSQLite;

			// A new identity for each context. RootExecutionIdentity returns this same value
			// because ParentContext is null.
			ExecutionIdentity = Guid.NewGuid();
			EventReceiver = new HeadlessLogPointReceiver(eventRegistrerService);
			CheckpointTracker = new HeadlessCheckpointTracker();
			// The connector executor receives the treasurer already passed through the creator's
			// modifier, plus the credential lists. It resolves its application package on first
			// use.
			ConnectorTaskExecutor = new HeadlessConnectorTaskExecutor(_sitting, _treasurer, globalAppPackageCacheResolver, workflowService, connectorTaskService, applicationPackageConnectorService, additionalCredentials, connectorAuthenticationInfos);
			DataNodeExecutor = new DataNodeExecutor();
			ParallelTrackDispatcher = new HeadlessParallelTrackDispatcher();
			// The user identity is the sitting session's login. UserRoles gets a copied array,
			// which HeadlessContextCreator supplies as empty.
			UserIdentity = new UserIdentity(sitting.Session.Login);
			UserRoles = roles.ToArray();
			// The workflow supplier gets the incoming packing kit, not this context, to unpack
			// workflows.
			WorkflowSupplier = new HeadlessWorkflowSupplier(packingKit, _sitting, workflowService);
			SuitcaseResolver = new HeadlessSuitcaseResolver();
			PreferTreasureTablesFromServer = true;
			DeviceId = sitting.DeviceId;
			AccessToken = accessToken;

			// In-memory storage takes precedence. For on-disk storage, the SQLite platform is
			// passed only when useSQLite is true, and null otherwise. Example: storeTablesInMemory
			// false and useSQLite true give on-disk tables with a ServerSQLitePlatform.
			TableFactory = storeTablesInMemory ? TableTrinketFactory.StoreInMemoryFactory() : TableTrinketFactory.StoreOnDiskFactory(_treasurer, this, useSQLite ? new ServerSQLitePlatform() : null);
			// Common trinkets read environment information through this context and the admin and
			// user services.
			CommonTrinkets = Flow.Client.CommonTrinkets.Create(new ServerEnvironmentInfoSupplier(this, basicAdminService, userService));
			TreasureCleaner = new HeadlessTreasureCleaner();
			UsedTrinketsFinder = new Engine.Model.UsedTrinketsFinder();
		}

		public ITrinketSpace CommonTrinkets { get; }
		public IEventReceiver EventReceiver { get; }
		public IDataNodeExecutor DataNodeExecutor { get; }
		public ICheckpointTracker CheckpointTracker { get; }
		public IConnectorTaskExecutor ConnectorTaskExecutor { get; }
		public string DeviceId { get; }
		public string AccessToken { get; }
		public Guid ExecutionIdentity { get; }
		/// <summary>
		/// Always null, so connector task calls made with this context pass no process identity.
		/// </summary>
		public Guid? ProcessIdentity => null;
		public IExecutionStateStorage ExecutionStateStorage { get; }
		public string LanguageCode => _languageCode;
		public IParallelTrackDispatcher ParallelTrackDispatcher { get; }
		public ITreasurer Treasurer => _treasurer;
		public ITreasureCleaner TreasureCleaner { get; }
		public UserIdentity UserIdentity { get; }
		public IEnumerable<string> UserRoles { get; }
		public IWorkflowSupplier WorkflowSupplier { get; }
		public Formatter Formatter => _packingContext.Formatter;
		public Writer Writer => _packingContext.Writer;
		public IUnpackingTypeResolver TypeResolver => _packingContext.TypeResolver;
		public ITableTrinketFactory TableFactory { get; }
		public WorkflowClientTypes ClientType => WorkflowClientTypes.ServerBackground;
		public WorkflowClientSizes ClientSize => WorkflowClientSizes.NativeDevice;
		public bool IsOfflineCapable => false;
		public ISuitcaseResolver SuitcaseResolver { get; }
		public bool IsSubworkflow => false;
		public bool PreventUserToPause => false;
		public Guid RootExecutionIdentity => ExecutionIdentity;
		public bool PreferTreasureTablesFromServer { get; }
		public Engine.Model.UsedTrinketsFinder UsedTrinketsFinder { get; }
		public bool PreventUserGoBack => false;
		public IExecutionContext ParentContext => null;

		/// <summary>
		/// Both CreateExecutionContext overloads throw ProgrammerSanityException, so this context
		/// never produces child contexts.
		/// </summary>
		public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause) => throw new ProgrammerSanityException("Sub-contexts not supported for headless flows.");
		/// <summary>
		/// Builds a new packing context from this context's formatter, writer and type resolver,
		/// plus the default resolver of the client runtime type converters.
		/// </summary>
		public PackingContext CreatePackingContext() => new PackingContext(Formatter, Writer, TypeResolver, FlowClientRuntimeContextTypeConverters.DefaultResolver);
		public Guid CreateUniqueExecutionIdentity() => Guid.NewGuid();
		/// <summary>
		/// Does nothing, in line with the ChildExecutionFinished event, which rejects
		/// subscriptions.
		/// </summary>
		public void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible) { }
		public bool HasPendingOfflineHandovers() => false;
		public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause) => throw new ProgrammerSanityException("Sub-contexts not supported for headless flows.");
	}
}
