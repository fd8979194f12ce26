/*
 * Keeps a server sitting's treasures as entries in a subsector of the given storage, named by the
 * sitting key's short guid. Each entry is named by the treasure Guid's short-guid form, so open,
 * save, delete and path lookups for one id all reach the same entry. Clear deletes the sitting's
 * subsector through the parent that holds it.
 */
#region references

using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.Util
{
    /// <summary>Persistent IServerTreasurer extension for the ServerSitting themes.</summary>
    /// <seealso cref="IServerTreasurer" />
    [Serializable]
    public class SittingTreasurer : IServerTreasurer
    {
        private readonly IPersistentStorage parent;
        private readonly string key;

        /// <summary>
        /// The subsector is bound once here, so all later calls act only on this sitting's branch.
        /// </summary>
        public SittingTreasurer(ServerSitting sitting, IPersistentStorage storage)
        {
            parent = storage;
            key = sitting.SittingKey.ToShortGuid();
            this.storage = parent.Subsector(key);
        }

        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            return await storage.ReadEntry(treasure.Identity.ToShortGuid());
        }

        /// <summary>
        /// The writer callback fills the entry's stream. The treasure is returned only after the
        /// write completes, and a failing writer propagates its exception with no treasure
        /// returned.
        /// </summary>
        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            var treasure = new Treasure(id);
            await storage.WriteEntry(id.ToShortGuid(), writer);
            return treasure;
        }

        /// <summary>
        /// Removing the subsector from the parent takes every entry of the sitting with it. The
        /// subsector's own DeleteAll is not used for this.
        /// </summary>
        public ValueTask Clear()
        {
            return parent.DeleteSubsector(key);
        }

        public ValueTask DeleteTreasure(Guid treasure)
        {
            return storage.DeleteEntry(treasure.ToShortGuid());
        }

        /// <summary>
        /// The storage resolves the path at once, and the result is wrapped in an already completed
        /// ValueTask.
        /// </summary>
        public ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory)
        {
            return new ValueTask<IDiskPath>(storage.GetDiskPath(treasure.Identity.ToShortGuid(), createDirectory));
        }

        /// <summary>
        /// Reports whether the storage can supply disk paths for GetPath.
        /// </summary>
        public bool CanGetPaths()
        {
            return storage.CanGetDiskPaths;
        }

        private readonly IPersistentStorage storage;
    }
}
