/*
 * Supplies the SQLite dialect for the document store and a data source whose database file lies
 * under a data root. The dialect builds its connection string once and hands out a new connection
 * for each statement. It also provides the schema and an INSERT OR REPLACE upsert, and
 * CrudSqliteDataSource passes it to CrudDataSource.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;
using Mono.Data.Sqlite;

namespace ElbeRix.Flow.Server.DataSource.FileBased
{
    /// <summary>
    /// SQLite through Mono.Data.Sqlite (Debian's libsqlite3), one database file. A reader that meets a
    /// write waits for it (Default Timeout, seconds).
    /// </summary>
    public class SqliteDialect : SqlDialect
    {
        private readonly string _connectionString;

        public SqliteDialect(string databaseFile)
        {
            // Creates the folder of the file, resolved to a full path, so SQLite can create the
            // file on first open; an existing folder is left as is.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databaseFile))!);
            _connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile, Version = 3, DefaultTimeout = 30 }.ConnectionString;
        }

        public override DbConnection CreateConnection() => new SqliteConnection(_connectionString);

        /// <summary>
        /// The (Kind, Id) primary key lets the upsert replace a document in place; the (Kind,
        /// Owner) index serves owner lookups and deletes.
        /// </summary>
        public override IEnumerable<string> CreateSchema() => new[]
        {
            "CREATE TABLE IF NOT EXISTS Documents (Kind TEXT NOT NULL, Id TEXT NOT NULL, Owner TEXT NULL, Updated TEXT NOT NULL, Archived INTEGER NOT NULL DEFAULT 0, Json TEXT NOT NULL, PRIMARY KEY (Kind, Id))",
            "CREATE INDEX IF NOT EXISTS IX_Documents_Owner ON Documents (Kind, Owner)",
            "CREATE TABLE IF NOT EXISTS SchemaVersion (Version INTEGER NOT NULL)"
        };

        /// <summary>
        /// Archived is written as a literal 0, so replacing any row also clears its archive flag;
        /// the whole row is replaced.
        /// </summary>
        public override string Upsert => "INSERT OR REPLACE INTO Documents (Kind, Id, Owner, Updated, Archived, Json) VALUES (@Kind, @Id, @Owner, @Updated, 0, @Json)";
    }
}

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    /// <summary>
    /// The data source in the SQLite file FlowServer.sqlite under dataRoot, with its vaults.
    /// </summary>
    public class CrudSqliteDataSource : CrudDataSource
    {
        public CrudSqliteDataSource(INcLogger ncLogger, string dataRoot, VaultContainer vaultContainer, ForArchive settings)
            : base(ncLogger, new SqliteDialect(Path.Combine(dataRoot, "FlowServer.sqlite")), vaultContainer, settings)
        {
        }
    }
}
