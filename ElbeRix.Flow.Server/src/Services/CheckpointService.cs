/*
 * Keeps a process-wide, lock-guarded record of server checkpoints, each paired with the local time
 * it was saved. Every save prunes the record to recent entries. Callers can read the entries newer
 * than a given time, or only the last one, and can group checkpoints by the calendar day they were
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.Services;

public class CheckpointService
{
    /// <summary>
    /// Shared across all callers and threads; every access locks on this dictionary, so readers
    /// never see it mid-prune.
    /// </summary>
    private static readonly Dictionary<ServerCheckpoint, DateTime> _cache;

    static CheckpointService()
    {
        _cache = new Dictionary<ServerCheckpoint, DateTime>();
    }

    public static IEnumerable<ServerCheckpoint> GetCheckpoints(DateTime? from = null)
    {
        lock (_cache)
        {
            // The result is copied while the lock is held, so callers enumerate a snapshot.
            // With no "from", only the last entry in enumeration order is
            // returned.
            return from.HasValue
                ? _cache.Where(x => x.Value > from.Value).Select(x => x.Key).ToList()
                : _cache.Any()
                    ? _cache.Skip(_cache.Count - 1).Select(x => x.Key).ToList()
                    : Enumerable.Empty<ServerCheckpoint>();
        }
    }

    internal static void SaveCheckpoint(ServerCheckpoint checkpoint)
    {
        lock (_cache)
        {
            // Only entries saved in the last ten seconds survive. Saves at 12:00:00 and 12:00:08,
            // followed by a save at 12:00:15 (cutoff 12:00:05), keep the 12:00:08 entry plus the
            // new one.
            var recentCheckpoints = _cache.Where(c => c.Value > DateTime.Now.AddSeconds(-10)).ToList();
            _cache.Clear();
            foreach (var recentCheckpoint in recentCheckpoints)
            {
                _cache.Add(recentCheckpoint.Key, recentCheckpoint.Value);
            }

            // Dictionary.Add throws if an equal checkpoint is still among the kept entries.
            _cache.Add(checkpoint, DateTime.Now);
        }
    }

    public static IEnumerable<ServerCheckpointGroup> GroupCheckpoints(IEnumerable<ServerCheckpoint> checkpoints)
    {
        // Groups on the date part of Reported, not on the save time. Groups appear in the order
        // each date is first seen, and nothing is evaluated until the caller enumerates.
        return checkpoints.GroupBy(x => x.Reported.Date).Select(grp => new ServerCheckpointGroup
        {
            Reported = grp.Key,
            Items = grp.ToList(),
        });
    }
}
