/*
 * Maps suitcase storage onto a three-level hierarchy inside one persistent store: sitting key,
 * then workflow version, then instance id, each level named by the short-guid form of its Guid.
 * The Clear overloads delete a whole branch of that tree, and CreateTreasurer walks down all three
 * levels to hand out a treasurer bound to the deepest subsector.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Server.SharedServices.Util;

namespace ElbeRix.Flow.Server.SharedServices.Suitcases
{
    public class SuitcaseStorageManager
    {
        private readonly IPersistentStorage storage;

        public SuitcaseStorageManager(IPersistentStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Deletes the sitting's whole branch, which takes every workflow version and instance
        /// stored under it.
        /// </summary>
        public ValueTask Clear(Guid sittingKey)
        {
            return storage.DeleteSubsector(sittingKey.ToShortGuid());
        }

        /// <summary>
        /// Removes a single workflow version under the sitting, together with all its instances,
        /// and leaves the sitting's other versions alone.
        /// </summary>
        public ValueTask Clear(Guid sittingKey, Guid workflowVersion)
        {
            var parent = storage.Subsector(sittingKey.ToShortGuid());
            return parent.DeleteSubsector(workflowVersion.ToShortGuid());
        }

        public SuitcaseTreasurer CreateTreasurer(Guid sittingKey, Guid workflowVersion, Guid instanceId)
        {
            var first = storage.Subsector(sittingKey.ToShortGuid());
            var second = first.Subsector(workflowVersion.ToShortGuid());
            var third = second.Subsector(instanceId.ToShortGuid());
            return new SuitcaseTreasurer(third);
        }
    }
}
