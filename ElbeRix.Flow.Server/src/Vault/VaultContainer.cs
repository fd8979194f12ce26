using System.IO;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Server.Vault
{
    /// <summary>
    /// The data source's files kept outside the database: version data of server objects, data of
    /// distributed versions, packed handed-over executions and branding logos.
    /// </summary>
    public class VaultContainer
    {
        public VaultContainer(IPersistentStorage objectData, IPersistentStorage distributedVersionData, IPersistentStorage executions, IPersistentStorage logos)
        {
            ObjectData = objectData;
            DistributedVersionData = distributedVersionData;
            Executions = executions;
            Logos = logos;
        }

        public IPersistentStorage ObjectData { get; }
        public IPersistentStorage DistributedVersionData { get; }
        public IPersistentStorage Executions { get; }
        public IPersistentStorage Logos { get; }
    }

    /// <summary>
    /// Vaults in folders on disk.
    /// </summary>
    public static class VaultContainerFactory
    {
        /// <summary>Every vault under dataPath\Vault\&lt;name&gt;.</summary>
        public static VaultContainer AllVaults(string dataPath)
        {
            IPersistentStorage At(string name) => new PersistentStorage(new FileStore(Path.Combine(dataPath, "Vault", name)), true);
            return new VaultContainer(At("ObjectData"), At("DistributedVersions"), At("Executions"), At("Logos"));
        }
    }
}
