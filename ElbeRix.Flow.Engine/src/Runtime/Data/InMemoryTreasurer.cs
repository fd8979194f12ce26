using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// Keeps treasures in memory, for values that live only as long as one piece of work. Serializable like the server's
    /// treasurers, so a step run in its own application domain (IFS databases) gets a copy.
    /// </summary>
    [Serializable]
    public class InMemoryTreasurer : ITreasurer
    {
        private readonly ConcurrentDictionary<Guid, byte[]> treasures = new ConcurrentDictionary<Guid, byte[]>();

        public Task<Stream> OpenTreasure(Treasure treasure) =>
            Task.FromResult<Stream>(new MemoryStream(treasures[treasure.Identity], false));

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            using (var stream = new MemoryStream())
            {
                await writer(stream);
                treasures[id] = stream.ToArray();
            }
            return new Treasure(id);
        }
    }
}
