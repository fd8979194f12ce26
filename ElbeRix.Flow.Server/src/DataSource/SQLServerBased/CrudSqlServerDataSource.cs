/*
 * Supplies the SQL Server specifics of the document store. SqlServerDialect opens SqlClient
 * connections from a connection string, lists the statements that create the tables and index, and
 * holds the upsert statement. CrudSqlServerDataSource only builds that dialect and hands it to its
 * base, along with the logger, vaults and archive settings.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased
{
    /// <summary>
    /// SQL Server through System.Data.SqlClient. Not run here (no SQL Server on the build machines).
    /// </summary>
    public class SqlServerDialect : SqlDialect
    {
        private readonly string _connectionString;

        public SqlServerDialect(string connectionString)
        {
            _connectionString = connectionString;
        }

        public override DbConnection CreateConnection() => new SqlConnection(_connectionString);

        /// <summary>
        /// Each statement is guarded by an existence check, so running them against a database that
        /// already has the tables or index changes nothing. Documents are keyed by the pair Kind
        /// and Id, and the index covers lookups by Kind and Owner.
        /// </summary>
        public override IEnumerable<string> CreateSchema() => new[]
        {
            "IF OBJECT_ID('Documents') IS NULL CREATE TABLE Documents (Kind NVARCHAR(64) NOT NULL, Id NVARCHAR(400) NOT NULL, Owner NVARCHAR(400) NULL, Updated VARCHAR(32) NOT NULL, Archived INT NOT NULL DEFAULT 0, Json NVARCHAR(MAX) NOT NULL, PRIMARY KEY (Kind, Id))",
            "IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = 'IX_Documents_Owner') CREATE INDEX IX_Documents_Owner ON Documents (Kind, Owner)",
            "IF OBJECT_ID('SchemaVersion') IS NULL CREATE TABLE SchemaVersion (Version INT NOT NULL)"
        };

        /// <summary>
        /// Matches on Kind and Id. An existing row gets new Owner, Updated and Json values and has
        /// Archived set back to 0, so rewriting an archived document makes it current again;
        /// otherwise a row is inserted with Archived 0.
        /// </summary>
        public override string Upsert => "MERGE Documents AS t USING (SELECT @Kind AS Kind, @Id AS Id) AS s ON t.Kind = s.Kind AND t.Id = s.Id " +
            "WHEN MATCHED THEN UPDATE SET Owner = @Owner, Updated = @Updated, Archived = 0, Json = @Json " +
            "WHEN NOT MATCHED THEN INSERT (Kind, Id, Owner, Updated, Archived, Json) VALUES (@Kind, @Id, @Owner, @Updated, 0, @Json);";
    }
}

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud
{
    /// <summary>
    /// The data source in a SQL Server database, with its vaults.
    /// </summary>
    public class CrudSqlServerDataSource : CrudDataSource
    {
        public CrudSqlServerDataSource(INcLogger ncLogger, string connectionString, VaultContainer vaultContainer, ForArchive settings)
            : base(ncLogger, new SqlServerDialect(connectionString), vaultContainer, settings)
        {
        }
    }
}
