/*
 * Builds every data source over one shared DocumentStore, handing the vault container to those
 * that need it, and manages the store's life cycle. The constructor creates the schema,
 * MigrateDataSourceToLatestVersion steps the schema version and seeds a language and an
 * administrator, Reset wipes documents and vaults, and Archive flags finished rows so that reads
 * without the archive skip them. Subclasses supply only the SQL dialect.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Sources.Crud;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;

namespace ElbeRix.Flow.Server.DataSource
{
    /// <summary>
    /// The data source over a document store and a vault container: every source, the schema migration,
    /// and archiving of finished data.
    /// </summary>
    public abstract class CrudDataSource : IExtendedServerDataSource
    {
        private readonly INcLogger _logger;
        private readonly DocumentStore _store;
        private readonly VaultContainer _vaults;
        private readonly ForArchive _archiveSettings;
        private readonly CrudMigrationSource _migrationSource;
        /// <summary>
        /// 0 when idle, 1 while Archive runs; changed only through Interlocked.Exchange, so two
        /// threads cannot both see 0 and start.
        /// </summary>
        private int _archiving;

        /// <summary>
        /// All sources get the same DocumentStore instance, so every write goes through its single
        /// write lock; three of them also receive the vault container.
        /// </summary>
        protected CrudDataSource(INcLogger logger, SqlDialect dialect, VaultContainer vaults, ForArchive archiveSettings)
        {
            _logger = logger;
            _store = new DocumentStore(dialect);
            // The schema is there before any source is read: Application_Start syncs connectors before it migrates.
            _store.CreateSchema();
            _vaults = vaults;
            _archiveSettings = archiveSettings ?? new ForArchive();
            _migrationSource = new CrudMigrationSource(_store);
            UserSource = new CrudUserSource(_store);
            SessionSource = new CrudSessionSource(_store);
            WorkflowSource = new CrudWorkflowSource(_store);
            FlowServerObjectSource = new CrudFlowServerObjectSource(_store, vaults);
            ConnectorSource = new CrudConnectorSource(_store);
            ProcessSource = new CrudProcessSource(_store);
            EventSource = new CrudEventSource(_store);
            OpenIdConfigurationSource = new CrudOpenIdConfigurationSource(_store);
            ApplicationPackageSource = new CrudApplicationPackageSource(_store);
            MenuConfigurationSource = new CrudMenuConfigurationSource(_store);
            EnvironmentConfigurationSource = new CrudEnvironmentConfigurationSource(_store, vaults);
            HelpRequestSource = new CrudHelpRequestSource(_store);
            AdSyncSource = new CrudAdSyncSource(_store);
            ExecutionSource = new CrudExecutionSource(_store, vaults);
            TaskCounterSource = new CrudTaskCounterSource(_store);
            MonitoredApplicationSource = new CrudMonitoredApplicationSource(_store);
            DeviceSource = new CrudDeviceSource(_store);
            ExternalProvidersSource = new CrudExternalProviderSource(_store);
        }

        public IUserSource UserSource { get; }
        public ISessionSource SessionSource { get; }
        public IWorkflowSource WorkflowSource { get; }
        public IFlowServerObjectSource FlowServerObjectSource { get; }
        public IConnectorSource ConnectorSource { get; }
        public IProcessSource ProcessSource { get; }
        public IEventSource EventSource { get; }
        public IOpenIdConfigurationSource OpenIdConfigurationSource { get; }
        public IApplicationPackageSource ApplicationPackageSource { get; }
        public IMenuConfigurationSource MenuConfigurationSource { get; }
        public IEnvironmentConfigurationSource EnvironmentConfigurationSource { get; }
        public IHelpRequestSource HelpRequestSource { get; }
        public IAdSyncSource AdSyncSource { get; }
        public IExecutionSource ExecutionSource { get; }
        public ITaskCounterSource TaskCounterSource { get; }
        public IMonitoredApplicationSource MonitoredApplicationSource { get; }
        public IMigrationSource MigrationSource => _migrationSource;
        public IDeviceSource DeviceSource { get; }
        public IExternalProviderSource ExternalProvidersSource { get; }

        /// <summary>
        /// Creates the schema when missing and steps it up to the latest version. Version 1 also gives
        /// an empty store its first language (English), since callers expect at least one.
        /// </summary>
        public void MigrateDataSourceToLatestVersion()
        {
            // Runs the schema statements again; the SQLite dialect's statements use IF NOT EXISTS,
            // so on an existing database nothing changes.
            _store.CreateSchema();
            var version = _migrationSource.GetSchemaVersion();
            // Only the step to version 1 exists; a store already at 1 or higher is left untouched.
            if (version < 1)
            {
                if (!EnvironmentConfigurationSource.GetLanguages().Any())
                    EnvironmentConfigurationSource.SaveLanguage(new SharedLanguage { Code = "en", Name = "English" });
                CreateInitialAdministrator();
                // Written last: if seeding throws, the version stays below 1 and the next call
                // repeats the step, and the language and profile checks keep that repeat from
                // adding duplicates.
                _store.Execute("INSERT INTO SchemaVersion (Version) VALUES (@Version)", "@Version", 1);
                _logger.LogInfo("Data source migrated to schema version 1");
            }
        }

        /// <summary>
        /// An empty store gets its first administrator from the appSettings "InitialAdministratorLogin" and
        /// "InitialAdministratorPassword" (stored as a password hash); without both settings none is made.
        /// </summary>
        private void CreateInitialAdministrator()
        {
            var login = System.Configuration.ConfigurationManager.AppSettings["InitialAdministratorLogin"];
            var password = System.Configuration.ConfigurationManager.AppSettings["InitialAdministratorPassword"];
            // Skips when the login is missing or blank, the password is null or empty, or any
            // profile already exists.
            if (string.IsNullOrWhiteSpace(login) || string.IsNullOrEmpty(password) || UserSource.GetUserProfiles().Any())
                return;
            // The trimmed login serves as both login and full name; only the hash of the password
            // is stored.
            UserSource.StoreOrUpdateUser(new ServerUser(login.Trim())
            {
                FullName = login.Trim(),
                Active = true,
                AccessLevel = SharedAccessLevel.Administrator,
                Type = SharedUserType.Full,
                PasswordHash = ElbeRix.Cryptography.HashProvider.ComputeHash(password),
                CreationDate = DateTime.Now,
                VersionIdentifier = Guid.NewGuid()
            });
            _logger.LogInfo("Initial administrator " + login.Trim() + " created");
        }

        /// <summary>Deletes every document and the vault contents.</summary>
        public void Reset()
        {
            // Only the Documents table is cleared; the SchemaVersion row remains, so a later
            // migration sees version 1 and does not seed a language or administrator again.
            _store.DeleteAll();
            // Each vault's ValueTask is waited on synchronously, one vault after another.
            foreach (var vault in new[] { _vaults.ObjectData, _vaults.DistributedVersionData, _vaults.Executions, _vaults.Logos })
                vault.DeleteAll().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// With archiving enabled, marks as archived what finished longer ago than the configured days:
        /// inactive server object versions, done or finished handovers, ended monitored instances.
        /// Archived data is only read when a caller asks for it (withArchive).
        /// </summary>
        public void Archive()
        {
            // Exchange sets the flag to 1 and returns the old value; 1 means another run is
            // active, so this call leaves at once. The return sits outside the try, so that run's
            // flag is not cleared.
            if (!_archiveSettings.Enabled || System.Threading.Interlocked.Exchange(ref _archiving, 1) == 1)
                return;
            try
            {
                // A negative AfterDays counts as 0, which makes the cutoff now; AfterDays 30 gives
                // a cutoff 30 days before now, in local time.
                var before = DateTime.Now.AddDays(-Math.Max(_archiveSettings.AfterDays, 0));
                // Already archived rows are not read. Each qualifying version id becomes one
                // UPDATE, and a later Put of that document resets its flag to 0.
                _store.SetArchived(CrudFlowServerObjectSource.Version, FlowServerObjectSource.GetFlowServerObjectVersions(false)
                    .Where(v => !v.IsActiveVersion && v.CheckInTimeAsLocal() < before).Select(v => v.VersionIdentifier.ToString()).ToList());
                // Handovers are keyed by HandoverIdentity; only Done or Finished executions
                // created before the cutoff are flagged.
                _store.SetArchived(CrudExecutionSource.Handover, ExecutionSource.GetExecutions(false)
                    .Where(e => (e.Status == SharedExecutionStatus.Done || e.Status == SharedExecutionStatus.Finished) && e.CreationDate < before)
                    .Select(e => e.HandoverIdentity.ToString()).ToList());
                // Read straight from the store. Instances without an end time are never flagged,
                // and ids are built as workflow identity, "|", instance identifier, matching only
                // rows stored under that exact form.
                _store.SetArchived("MonitoredInstance", _store.All<SharedMonitoringApplicationInstance>("MonitoredInstance", false)
                    .Where(i => i.EndTimeOrNull != null && i.EndTimeOrNull < before).Select(i => i.WorkflowIdentity + "|" + i.InstanceIdenfier).ToList());
                _logger.LogInfo("Data source archived data older than " + before.ToString("s"));
            }
            finally
            {
                // Cleared in finally, so an exception in any step does not block Archive for good.
                System.Threading.Interlocked.Exchange(ref _archiving, 0);
            }
        }

        public bool IsArchiving() => System.Threading.Volatile.Read(ref _archiving) == 1;
    }
}
