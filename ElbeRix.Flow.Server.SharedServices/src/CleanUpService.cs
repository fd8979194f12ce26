/*
 * Runs three maintenance steps in a fixed order. It first removes orphaned processes, then deletes
 * storage subsectors that no longer belong to any remaining process or sitting, and finally purges
 * old finished system events. The process removal runs before the folder step, so folders of
 * processes removed in the same run are no longer kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using JetBrains.Annotations;

namespace ElbeRix.Flow.Server.SharedServices
{
    [UsedImplicitly]
    public class CleanUpService : ICleanUpService
    {
        private readonly IProcessSource _processSource;
        private readonly IEventSource _eventSource;
        private readonly ISessionSource _sessionSource;
        private readonly IProcessService _processService;
        private readonly IPersistentStorage _treasureStorage;
        private readonly IConfigurationManager _configurationManager;

        public CleanUpService(IProcessSource processSource,
            IEventSource eventSource,
            ISessionSource sessionSource,
            IProcessService processService,
            IPersistentStorage treasureStorage,
            IConfigurationManager configurationManager)
        {
            _processSource = processSource;
            _eventSource = eventSource;
            _sessionSource = sessionSource;
            _processService = processService;
            _treasureStorage = treasureStorage;
            _configurationManager = configurationManager;
        }

        public async Task CleanUp()
        {
            // Must run before the folder cleanup, because the keeper set is built from the
            // processes left after this removal.
            RemoveDudProcesses();
            await CleanUpUnusedTreasureFolders();
            RemoveOldExecutedSystemEvents();
        }

        private async Task CleanUpUnusedTreasureFolders()
        {
            // Keepers are the short-guid forms of every remaining process identity and every
            // sitting key. The HashSet merges duplicates and gives fast lookups for the predicate.
            var keepers = _processSource
                .GetProcesses()
                .Select(p => p.ProcessIdentity.ToShortGuid())
                .Concat(_sessionSource.GetSittings().Select(s => s.SittingKey.ToShortGuid()))
                .ToHashSet();

            // The predicate returns true only for subsector names found in the keeper set.
            await _treasureStorage.CombSubsectors(s => keepers.Contains(s));
        }

        private void RemoveDudProcesses()
        {
            // Processes not started by a sitting carry Guid.Empty and are never candidates.
            // ToArray snapshots the list before any removal happens inside the loop.
            var processes = _processSource.GetProcesses()
                .Where(proc => proc.StartedBySitting != Guid.Empty)
                .ToArray();
            foreach (var serverProcess in processes)
            {
                // A process is removed only when its starting sitting no longer exists and all of
                // its tasks are done. A process with pending tasks survives even if its sitting is
                // gone.
                if (_sessionSource.GetSittingOrNull(serverProcess.StartedBySitting) == null && _processService.AllTasksAreDone(serverProcess.ProcessIdentity))
                    _processSource.Remove(serverProcess.ProcessIdentity);
            }
        }

        private void RemoveOldExecutedSystemEvents()
        {
            // Defaults to 30 when the setting is absent. Only events with status done are passed
            // for deletion.
            var daysToKeep = _configurationManager.GetIntSetting("CleanUp_SystemEventObsoleteDays", 30);
            _eventSource.DeleteEvents(SharedEvent.EventStatus.done, daysToKeep);
        }
    }
}
