/*
 * Builds the server's data source in one of two forms: a SQLite-backed one rooted at a data
 * directory, or one backed by a SQL Server connection string. Both receive the same logger, vault
 * container and archive settings.
 */
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Server.StorageFactories;

public static class DataSourceFactory
{
    /// <summary>
    /// Each call constructs a new instance; nothing is cached here.
    /// </summary>
    public static IExtendedServerDataSource InitNewFileBased(INcLogger ncLogger, string dataRoot,
        VaultContainer vaultContainer,
        ForArchive settings) =>
            new CrudSqliteDataSource(ncLogger, dataRoot, vaultContainer, settings);

    public static IExtendedServerDataSource InitSqlServerBased(INcLogger ncLogger, string connectionString, 
        VaultContainer vaultContainer, ForArchive settings) =>
        new CrudSqlServerDataSource(ncLogger, connectionString, vaultContainer, settings);
}
