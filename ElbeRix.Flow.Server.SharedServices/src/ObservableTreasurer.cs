/*
 * Wraps another server treasurer, passing every call through and recording the id of each treasure
 * saved through it, so those treasures can later be deleted as a group with
 * TryRemoveWrittenTreasures.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Server.SharedServices.Util;

    [Serializable]
    public class ObservableTreasurer : IServerTreasurer
    {
        private readonly HashSet<Guid> _writtenTreasures = new HashSet<Guid>();

        private readonly IServerTreasurer _inner;

        public ObservableTreasurer(IServerTreasurer inner)
        {
            _inner = inner;
        }

        public IReadOnlyCollection<Guid> WrittenTreasures => _writtenTreasures;

        public Task<Stream> OpenTreasure(Treasure treasure)
        {
            return _inner.OpenTreasure(treasure);
        }

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            var result = await _inner.SaveTreasure(writer, id);
            // Recorded only after the inner save completes; a failed save leaves no id, and the
            // set keeps one entry per id.
            _writtenTreasures.Add(id);
            return result;
        }

        public ValueTask Clear()
        {
            return _inner.Clear();
        }

        public ValueTask DeleteTreasure(Guid treasure)
        {
            return _inner.DeleteTreasure(treasure);
        }

        public async ValueTask TryRemoveWrittenTreasures()
        {
            // Any exception ends the loop and is swallowed, so ids after a failing delete are not
            // attempted; recorded ids stay in the set.
            try
            {
                foreach (var guid in _writtenTreasures)
                {
                    await DeleteTreasure(guid);
                }
            }
            catch { }
        }
    }
}
