#region references

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.Suitcases
{
    /// <summary>
    ///     Suitcase themes are used to store referenced treasures not chosen by the user to be valid for the next situp.
    /// </summary>
    /// <seealso cref="IServerTreasurer" />
    [Serializable]
    public class SuitcaseTreasurer : IServerTreasurer
    {
        public SuitcaseTreasurer(IPersistentStorage putTreasuresHere)
        {
            storage = putTreasuresHere;
        }

        /// <summary>Gets a enumberable list of guids containing all treasures identified by this treasurer.</summary>
        public IEnumerable<Guid> AllTreasures => storage.Entries.Select(e => e.ParseShortGuid());

        public bool CanGetPaths()
        {
            return storage.CanGetDiskPaths;
        }

        public ValueTask Clear()
        {
            // Deletes every entry in this storage, which is the instance subsector when created by
            // SuitcaseStorageManager.
            return storage.DeleteAll();
        }

        public ValueTask DeleteTreasure(Guid treasure)
        {
            return storage.DeleteEntry(treasure.ToShortGuid());
        }

        public ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory)
        {
            return new ValueTask<IDiskPath>(storage.GetDiskPath(treasure.Identity.ToShortGuid(), createDirectory));
        }

        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            return await storage.ReadEntry(treasure.Identity.ToShortGuid());
        }

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            var treasure = new Treasure(id);
            await storage.WriteEntry(id.ToShortGuid(), writer);
            return treasure;
        }

        private IPersistentStorage storage;
    }
}
