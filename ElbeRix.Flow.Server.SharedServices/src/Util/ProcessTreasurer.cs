/*
 * Stores a server process's treasures as entries in a subsector of the given storage, keyed by the
 * process identity's short guid. Every entry is named by the treasure's Guid in short-guid form,
 * so reads, writes, deletes and disk paths for one treasure all reach the same entry. Clear
 * removes the whole subsector from the parent.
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
    /// <summary>
    ///     Persistent IServerTreasurer extension for the ServerProcess themes.
    /// </summary>
    /// <seealso cref="IServerTreasurer" />
    [Serializable]
    public class ProcessTreasurer : IServerTreasurer
    {
        /// <summary>
        /// The parent and key are kept so Clear can delete the process's subsector itself, not just
        /// its entries.
        /// </summary>
        private readonly IPersistentStorage parent;
        private readonly string key;

        public ProcessTreasurer(ServerProcess process, IPersistentStorage storage)
        {
            parent = storage;
            key = process.ProcessIdentity.ToShortGuid();
            this.storage = parent.Subsector(key);
        }

        public async Task<Stream> OpenTreasure(Treasure treasure)
        {
            return await storage.ReadEntry(treasure.Identity.ToShortGuid());
        }

        /// <summary>
        /// The Treasure is built before the write, but it is only returned once the writer has
        /// finished. A failed write throws and leaves the caller with no treasure. Saving the same
        /// id twice targets the same entry.
        /// </summary>
        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id)
        {
            var treasure = new Treasure(id);
            await storage.WriteEntry(id.ToShortGuid(), writer);
            return treasure;
        }

        /// <summary>
        /// Deleting the subsector through the parent removes the whole process branch in one step,
        /// where SuitcaseTreasurer deletes only the entries.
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
        /// The disk path is resolved synchronously and wrapped in a completed ValueTask;
        /// createDirectory is passed straight to the storage.
        /// </summary>
        public ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory)
        {
            return new ValueTask<IDiskPath>(storage.GetDiskPath(treasure.Identity.ToShortGuid(), createDirectory));
        }

        /// <summary>
        /// Callers should check this before GetPath, since not every storage backend exposes disk
        /// paths.
        /// </summary>
        public bool CanGetPaths()
        {
            return storage.CanGetDiskPaths;
        }

        private readonly IPersistentStorage storage;
    }
}
