/*
 * Creates persistent storage for a named sector, backed either by a local directory or by blob
 * storage, depending on the engine type in the vault settings.
 */
using System;
using ElbeRix.Flow.Server.Vault.Azure;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.DotNet.Storage.FactoryEnums;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Server.StorageFactories;

public static class SectorStoreFactory
{
    public static IPersistentStorage CreateSectorStorage(VaultSettings forSector, string fullPath, string sectorName)
    {
        ISectorStore sectorStore;
        // Any engine type other than FileSystem selects blob storage. That path uses the sector
        // name and the account details from the settings, and fullPath goes unused.
        if (forSector.Type != FileOrBlobEngine.FileSystem)
        {
            var blobStore = new BlobStore(sectorName, forSector.AccountName, forSector.AccountKey, forSector.BlobEndpoint);
            sectorStore = blobStore;
        }
        else
        {
            var fileStore = new FileStore(fullPath);
            sectorStore = fileStore;
        }

        return new PersistentStorage(sectorStore, true);
    }
}
