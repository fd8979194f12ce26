/*
 * Turns the server's named application settings into typed groups for sector and vault storage,
 * the database, archiving and the cache. The constructor reads every value once into get-only
 * properties, so an instance keeps what the settings held when it was built. Enum texts that are
 * missing or unknown fall back to FileSystem or File, and several strings and numbers get
 * defaults. The sector and vault groups come from one reader that differs only by the setting name
 * prefix.
 */
using System;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DotNet.Storage.FactoryEnums;
using Elberix.Framework.Caching.Interfaces;
using Elberix.Framework.Caching.Providers;

namespace ElbeRix.Framework.DotNet.Storage.FactoryEnums
{
    /// <summary>
    /// Parse matches setting text to these member names ignoring case.
    /// </summary>
    public enum FileOrBlobEngine
    {
        FileSystem,
        Blob
    }

    public enum DataBaseEngine
    {
        File,
        SqlServer
    }
}

namespace ElbeRix.Framework.DotNet.Storage
{
    /// <summary>
    /// Where vault or sector data lives: the file system, or a blob account.
    /// </summary>
    public class VaultSettings
    {
        public FileOrBlobEngine Type { get; set; }
        public string AccountName { get; set; }
        public string AccountKey { get; set; }

        /// <summary>The account's blob service address; empty for the account's own (https://&lt;account&gt;.blob.core.windows.net).</summary>
        public string BlobEndpoint { get; set; }
    }

    public class DatabaseSettings
    {
        public DataBaseEngine Type { get; set; }
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// Archiving: on or off, and after how many days finished data is archived.
    /// </summary>
    public class ForArchive
    {
        public bool Enabled { get; set; }
        public int AfterDays { get; set; }
    }

    public class CacheStorageSettings
    {
        public ICacheSettings Settings { get; set; }
    }

    /// <summary>
    /// The server's storage settings, read from its application settings:
    /// storagePath; sectorType/sectorAccountName/sectorAccountKey/sectorBlobEndpoint;
    /// vaultType/vaultAccountName/vaultAccountKey/vaultBlobEndpoint;
    /// databaseType/databaseConnectionString; archivingEnabled/archivingAfterDays;
    /// cacheUseOnlyDistributed/cacheServerUrl/cacheServerPort/cacheExpirationMinutes/cacheSliding.
    /// </summary>
    public class StorageSettings
    {
        public StorageSettings(IConfigurationManager settings)
        {
            // When storagePath is not set, the path stays as the literal text "~\App_Data"; it is
            // not resolved here.
            StorageDiskPath = settings.GetStringSetting("storagePath") ?? "~\\App_Data";
            ForSector = Vault(settings, "sector");
            ForVault = Vault(settings, "vault");
            // Because Parse ignores case, a databaseType of "sqlserver" gives SqlServer; a missing
            // or unknown text gives File.
            ForDatabase = new DatabaseSettings
            {
                Type = Parse(settings.GetStringSetting("databaseType"), DataBaseEngine.File),
                ConnectionString = settings.GetStringSetting("databaseConnectionString")
            };
            // 90 is passed as the default for archivingAfterDays.
            ForArchive = new ForArchive
            {
                Enabled = settings.GetBoolSetting("archivingEnabled"),
                AfterDays = settings.GetIntSetting("archivingAfterDays", 90)
            };
            // With the default 0 the cache expiration below is TimeSpan.Zero.
            var expiration = settings.GetIntSetting("cacheExpirationMinutes", 0);
            // The server URL defaults to localhost and the port to 0. Sliding expiration is on
            // when cacheSliding is not set at all (GetStringSetting gives null) and otherwise
            // follows GetBoolSetting.
            ForCache = new CacheStorageSettings
            {
                Settings = new CacheSettings
                {
                    UseOnlyDistributedCache = settings.GetBoolSetting("cacheUseOnlyDistributed"),
                    ExternalServerUrl = settings.GetStringSetting("cacheServerUrl") ?? "localhost",
                    ExternalServerPort = settings.GetIntSetting("cacheServerPort", 0),
                    DefaultCacheExpiration = TimeSpan.FromMinutes(expiration),
                    IsCacheSliding = settings.GetStringSetting("cacheSliding") == null || settings.GetBoolSetting("cacheSliding")
                }
            };
        }

        public string StorageDiskPath { get; }
        public VaultSettings ForSector { get; }
        public VaultSettings ForVault { get; }
        public DatabaseSettings ForDatabase { get; }
        public ForArchive ForArchive { get; }
        public CacheStorageSettings ForCache { get; }

        /// <summary>
        /// Reads four settings named by the prefix; with "vault" they are vaultType,
        /// vaultAccountName, vaultAccountKey and vaultBlobEndpoint.
        /// </summary>
        private static VaultSettings Vault(IConfigurationManager settings, string prefix) => new VaultSettings
        {
            Type = Parse(settings.GetStringSetting(prefix + "Type"), FileOrBlobEngine.FileSystem),
            AccountName = settings.GetStringSetting(prefix + "AccountName"),
            AccountKey = settings.GetStringSetting(prefix + "AccountKey"),
            BlobEndpoint = settings.GetStringSetting(prefix + "BlobEndpoint")
        };

        /// <summary>
        /// TryParse with ignoreCase true; null, empty or unknown text returns false, so the
        /// fallback is used. Numeric text also parses: "1" gives Blob.
        /// </summary>
        private static TEnum Parse<TEnum>(string value, TEnum fallback) where TEnum : struct
            => Enum.TryParse(value, true, out TEnum parsed) ? parsed : fallback;
    }
}
