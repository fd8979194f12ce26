using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Server.Vault.Azure
{
    /// <summary>
    /// Vaults in containers of an Azure blob storage account.
    /// </summary>
    public static class VaultContainerFactory
    {
        public static VaultContainer AllVaults(VaultSettings settings)
        {
            IPersistentStorage At(string name) => new PersistentStorage(new BlobStore(name, settings.AccountName, settings.AccountKey), true);
            return new VaultContainer(At("objectdata"), At("distributedversions"), At("executions"), At("logos"));
        }
    }

    /// <summary>
    /// A sector store in one container of an Azure blob storage account. No blob storage client is
    /// part of this build, so every access reports that blob storage is not available; the settings
    /// (sectorType/vaultType) must name the file system.
    /// </summary>
    public class BlobStore : ISectorStore
    {
        private readonly string _container;

        public BlobStore(string container, string accountName, string accountKey)
        {
            _container = container;
        }

        private Exception Unavailable() => new NotSupportedException("Azure blob storage (container '" + _container + "') is not available in this build; set the storage type to the file system.");

        public bool CanGetDiskPaths => false;
        public IEnumerable<string> ListEntries(string folder) => throw Unavailable();
        public IEnumerable<string> ListFolders(string folder) => throw Unavailable();
        public bool Exists(string path) => throw Unavailable();
        public ValueTask<Stream> Read(string path) => throw Unavailable();
        public ValueTask Write(string path, Func<Stream, ValueTask> writer) => throw Unavailable();
        public ValueTask Delete(string path) => throw Unavailable();
        public ValueTask DeleteFolder(string folder) => throw Unavailable();
        public string GetDiskPath(string path, bool createDirectory) => throw Unavailable();
    }
}
