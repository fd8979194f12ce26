/*
 * Maps several small server data sources onto one shared DocumentStore. Each class names one or
 * more document kinds and builds a string key from an identity, name or number. Some classes also
 * pass a second string to Put: a status, version, user or creation time that ByOwner,
 * DeleteByOwner or CountSince later filter on. Reads, writes and deletes go straight through to
 * the store. Only the event source takes a lock, and only around its read-modify-write of an
 * event's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>Processes keyed by process identity.</summary>
    public class CrudProcessSource : IProcessSource
    {
        internal const string Process = "Process";
        private readonly DocumentStore _store;

        public CrudProcessSource(DocumentStore store) => _store = store;

        /// <summary>
        /// The ! only silences the compiler's nullable warning and changes no value, so callers
        /// must still expect null for an unknown identity, as the method name says.
        /// </summary>
        public ServerProcess GetOrNull(Guid identity) => _store.Get<ServerProcess>(Process, identity.ToString())!;
        /// <summary>
        /// The workflow version is passed as the owner, so processes can be grouped by the version
        /// they run. The key is the process identity, so inserting the same identity again writes
        /// over the earlier document.
        /// </summary>
        public void InsertOrReplace(ServerProcess process) => _store.Put(Process, process.ProcessIdentity.ToString(), process, process.WorkflowVersion.ToString());
        public List<ServerProcess> GetProcesses() => _store.All<ServerProcess>(Process);
        public void Remove(Guid identity) => _store.Delete(Process, identity.ToString());
    }

    /// <summary>
    /// System events keyed by id and owned by their status, with the message of a status change kept
    /// beside the event; event configurations keyed by event name.
    /// </summary>
    public class CrudEventSource : IEventSource
    {
        private const string Event = "Event", EventMessage = "EventMessage", Configuration = "EventConfiguration";
        private readonly DocumentStore _store;
        /// <summary>
        /// Guards SetEventStatus only, and only within this instance. GetNewEvent, RegisterEvent
        /// and DeleteEvents do not take it.
        /// </summary>
        private readonly object _lock = new object();

        public CrudEventSource(DocumentStore store) => _store = store;

        /// <summary>
        /// Picks the awaiting event with the earliest Timestamp, or null when none waits. Reading
        /// does not claim the event; it leaves the awaiting set only when SetEventStatus gives it
        /// another status.
        /// </summary>
        public SharedEvent? GetNewEvent()
            => _store.ByOwner<SharedEvent>(Event, SharedEvent.EventStatus.awaiting.ToString()).OrderBy(e => e.Timestamp).FirstOrDefault();

        public void SetEventStatus(Guid id, SharedEvent.EventStatus status, string? message = null)
        {
            // The lock keeps two status changes on this source from interleaving between the Get
            // and the Put, where one could overwrite the other's status.
            lock (_lock)
            {
                var sharedEvent = _store.Get<SharedEvent>(Event, id.ToString());
                // An unknown id is ignored silently, and any message passed with it is not stored
                // either.
                if (sharedEvent == null)
                    return;
                sharedEvent.Status = status;
                // Re-putting with the new status as owner moves the event between status groups.
                // After a change away from awaiting, GetNewEvent no longer returns it.
                _store.Put(Event, id.ToString(), sharedEvent, status.ToString());
                // The message is stored under the event id as both key and owner. A null message
                // leaves any earlier message in place.
                if (message != null)
                    _store.Put(EventMessage, id.ToString(), message, id.ToString());
            }
        }

        /// <summary>
        /// The event is stored under its current status, so one registered as awaiting becomes
        /// visible to GetNewEvent at once.
        /// </summary>
        public void RegisterEvent(SharedEvent sharedEvent) => _store.Put(Event, sharedEvent.Id.ToString(), sharedEvent, sharedEvent.Status.ToString());

        public IEnumerable<SharedEventConfiguration> GetEventConfigurations() => _store.All<SharedEventConfiguration>(Configuration);

        public void SetEventConfiguration(SharedEventConfiguration configuration) => _store.Put(Configuration, configuration.EventName, configuration);

        public void DeleteEvents(SharedEvent.EventStatus status, int daysToKeep)
        {
            // The cutoff is local time minus the days to keep. With daysToKeep 30, events of this
            // status stamped earlier than exactly 30 days ago are removed. With 0, every event
            // stamped before now is removed.
            var before = DateTime.Now.AddDays(-daysToKeep);
            // Only events owned by the given status are checked; events of other statuses stay
            // whatever their age.
            foreach (var old in _store.ByOwner<SharedEvent>(Event, status.ToString()).Where(e => e.Timestamp < before))
            {
                _store.Delete(Event, old.Id.ToString());
                // The message is removed together with its event, so no message is left behind for
                // a deleted event.
                _store.Delete(EventMessage, old.Id.ToString());
            }
        }
    }

    /// <summary>The one OpenID configuration.</summary>
    public class CrudOpenIdConfigurationSource : IOpenIdConfigurationSource
    {
        /// <summary>
        /// The fixed id "current" means at most one OpenID configuration is stored; saving again
        /// overwrites it.
        /// </summary>
        private const string Kind = "OpenIdConfiguration", Id = "current";
        private readonly DocumentStore _store;

        public CrudOpenIdConfigurationSource(DocumentStore store) => _store = store;

        public ServerUltimateOpenIdConfiguration? GetConfigurationOrNull() => _store.Get<ServerUltimateOpenIdConfiguration>(Kind, Id);
        public void SaveConfiguration(ServerUltimateOpenIdConfiguration configuration) => _store.Put(Kind, Id, configuration);
        public void DeleteOpenIdConfiguration() => _store.Delete(Kind, Id);
    }

    /// <summary>Menu configurations keyed by identifier.</summary>
    public class CrudMenuConfigurationSource : IMenuConfigurationSource
    {
        private const string Kind = "MenuConfiguration";
        private readonly DocumentStore _store;

        public CrudMenuConfigurationSource(DocumentStore store) => _store = store;

        /// <summary>
        /// Sorted by ascending Priority and materialized with ToList, so callers enumerate a fixed
        /// snapshot.
        /// </summary>
        public IEnumerable<SharedFlowMenuConfiguration> GetFlowMenuConfigurations() => _store.All<SharedFlowMenuConfiguration>(Kind).OrderBy(m => m.Priority).ToList();
        public SharedFlowMenuConfiguration? GetFlowMenuConfiguration(Guid identifier) => _store.Get<SharedFlowMenuConfiguration>(Kind, identifier.ToString());
        public void InsertOrReplaceFlowMenuConfiguration(SharedFlowMenuConfiguration configuration) => _store.Put(Kind, configuration.Identifier.ToString(), configuration);
        public void DeleteFlowMenuConfiguration(SharedFlowMenuConfiguration configuration) => _store.Delete(Kind, configuration.Identifier.ToString());
    }

    /// <summary>
    /// Directory sync settings: one LDAP and one Azure AD connection, the sync configurations per source
    /// (keyed by the source's number, since the enum has aliases) and the last sync time on the connection.
    /// </summary>
    public class CrudAdSyncSource : IAdSyncSource
    {
        /// <summary>
        /// Kind holds both connections under the fixed ids "ldap" and "azure"; Configs holds one
        /// list of sync configurations per source number.
        /// </summary>
        private const string Kind = "AdSync", Configs = "AdSyncConfigs";
        private readonly DocumentStore _store;

        public CrudAdSyncSource(DocumentStore store) => _store = store;

        /// <summary>
        /// Enum names that share an underlying value give the same digits, so they read and write
        /// the same stored list.
        /// </summary>
        private static string Key(SharedSyncSource syncSource) => ((int)syncSource).ToString();

        public ServerAdLdapConfig? GetAdLdapConfigOrNull() => _store.Get<ServerAdLdapConfig>(Kind, "ldap");

        /// <summary>
        /// Returns true after every put; this method has no path that returns false or null.
        /// </summary>
        public bool? SaveLdapConfig(ServerAdLdapConfig config)
        {
            _store.Put(Kind, "ldap", config);
            return true;
        }

        public ServerAdAzureConfig? GetAdAzureConfigOrNull() => _store.Get<ServerAdAzureConfig>(Kind, "azure");

        public bool? SaveAzureConfig(ServerAdAzureConfig config)
        {
            _store.Put(Kind, "azure", config);
            return true;
        }

        /// <summary>
        /// A source with no stored list gets a new empty list, so callers need no null check.
        /// </summary>
        public IEnumerable<ServerAdSyncConfig> GetConfigs(SharedSyncSource syncSource) => _store.Get<List<ServerAdSyncConfig>>(Configs, Key(syncSource)) ?? new List<ServerAdSyncConfig>();

        public bool? SaveConfigs(SharedSyncSource syncSource, IEnumerable<ServerAdSyncConfig> configs)
        {
            // ToList materializes the sequence before storing, and the whole list for that source
            // is replaced, not merged.
            _store.Put(Configs, Key(syncSource), configs.ToList());
            return true;
        }

        /// <summary>Records the time of the last sync on the Azure AD connection or, for any other source, the LDAP one.</summary>
        public void SaveTimestamp(SharedSyncSource syncSource, string timestamp)
        {
            if (syncSource == SharedSyncSource.AzureActiveDirectory)
            {
                // When no Azure connection is stored yet, a new one is created and saved with only
                // the timestamp set.
                var azure = GetAdAzureConfigOrNull() ?? new ServerAdAzureConfig();
                azure.LastSynchronization = timestamp;
                SaveAzureConfig(azure);
            }
            else
            {
                // Same for LDAP: a missing connection is created holding only the timestamp.
                var ldap = GetAdLdapConfigOrNull() ?? new ServerAdLdapConfig();
                ldap.LastSynchronization = timestamp;
                SaveLdapConfig(ldap);
            }
        }
    }

    /// <summary>Task records keyed by execution and bucket and owned by their creation time, so a period can be counted.</summary>
    public class CrudTaskCounterSource : ITaskCounterSource
    {
        private const string Kind = "TaskRecord";
        private readonly DocumentStore _store;

        public CrudTaskCounterSource(DocumentStore store) => _store = store;

        public void EnsureTaskRegistered(ServerTaskRecord record)
        {
            // One record per execution and bucket pair: execution identity X with bucket 3 gives
            // the id "X|3".
            var id = record.ExecutionIdentity + "|" + record.Bucket;
            // Re-registering an existing pair keeps the first record and its creation time, so the
            // pair is counted once.
            if (!_store.Contains(Kind, id))
                _store.Put(Kind, id, record, DocumentStore.TimeKey(record.Created));
        }

        /// <summary>
        /// The start is inclusive and the end exclusive, so adjacent periods such as one month and
        /// the next count each record once.
        /// </summary>
        public int CountTasks(DateTime inclusiveStart, DateTime exclusiveEnd) => _store.CountSince(Kind, inclusiveStart, exclusiveEnd);
    }

    /// <summary>Devices keyed by device id and owned by their last user.</summary>
    public class CrudDeviceSource : IDeviceSource
    {
        private const string Kind = "Device";
        private readonly DocumentStore _store;

        public CrudDeviceSource(DocumentStore store) => _store = store;

        public IEnumerable<SharedDevice> GetDevices() => _store.All<SharedDevice>(Kind);
        /// <summary>
        /// The user id is upper-cased the same way SaveDevice writes the owner, so lookups ignore
        /// case; a null user id becomes an empty string rather than throwing.
        /// </summary>
        public IEnumerable<SharedDevice> GetDevices(string userId) => _store.ByOwner<SharedDevice>(Kind, (userId ?? "").ToUpperInvariant());
        /// <summary>
        /// The owner is recomputed on every save, so a device moves to the group of its latest
        /// user.
        /// </summary>
        public void SaveDevice(SharedDevice device) => _store.Put(Kind, device.DeviceId, device, (device.LastUser ?? "").ToUpperInvariant());
        public SharedDeviceStatus? GetDeviceStatusOrNull(string deviceId) => _store.Get<SharedDevice>(Kind, deviceId)?.Status;

        public void UpdateDevice(string deviceId, string user, DateTime lastLogin)
        {
            // An unknown device id is ignored; no device is created.
            if (_store.Get<SharedDevice>(Kind, deviceId) is SharedDevice device)
            {
                device.LastUser = user;
                device.LastLogin = lastLogin;
                SaveDevice(device);
            }
        }
    }

    /// <summary>External identity providers keyed by name.</summary>
    public class CrudExternalProviderSource : IExternalProviderSource
    {
        private const string Kind = "ExternalProvider";
        private readonly DocumentStore _store;

        public CrudExternalProviderSource(DocumentStore store) => _store = store;

        public IEnumerable<SharedExternalProvider> GetExternalProviders() => _store.All<SharedExternalProvider>(Kind);

        public bool? SaveExternalProvider(SharedExternalProvider provider)
        {
            _store.Put(Kind, provider.Name, provider);
            return true;
        }

        public void DeleteExternalProvider(SharedExternalProvider provider) => _store.Delete(Kind, provider.Name);
    }

    /// <summary>The schema version, kept in the SchemaVersion table.</summary>
    public class CrudMigrationSource : IMigrationSource
    {
        private readonly DocumentStore _store;

        public CrudMigrationSource(DocumentStore store) => _store = store;

        public int LatestSchemaVersion => 1;

        /// <summary>
        /// Reads the highest recorded version from the SchemaVersion table and falls back to 0 when
        /// the scalar comes back null.
        /// </summary>
        public int GetSchemaVersion() => Convert.ToInt32(_store.Scalar("SELECT MAX(Version) FROM SchemaVersion") ?? 0);
    }
}
