// Stand-in for IBM.Data.DB2.iSeries (IBM Data Server provider): no DB2 provider is available on this platform, so a connection builds
// its connection string but Open fails with a clear message.
using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2.iSeries
{
    public class iDB2Exception : DbException
    {
        public iDB2Exception(string message) : base(message) { }

        /// <summary>
        /// Only repeats Message here; in the real provider this property holds the error's
        /// second-level detail text.
        /// </summary>
        public string MessageDetails => Message;
    }

    public sealed class iDB2ConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string Database { get => Get("Database"); set => this["Database"] = value; }
        public string UserID { get => Get("User ID"); set => this["User ID"] = value; }
        public string Password { get => Get("Password"); set => this["Password"] = value; }
        public string DataSource { get => Get("DataSource"); set => this["DataSource"] = value; }
        public string DefaultCollection { get => Get("DefaultCollection"); set => this["DefaultCollection"] = value; }

        private string Get(string key) => TryGetValue(key, out var value) ? Convert.ToString(value) : string.Empty;
    }

    public sealed class iDB2Connection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;

        public iDB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database => new iDB2ConnectionStringBuilder { ConnectionString = ConnectionString }.Database;
        public override string DataSource => string.Empty;
        public override string ServerVersion => throw NotAvailable();
        public override ConnectionState State => state;

        public override void Open() => throw NotAvailable();
        public override void Close() => state = ConnectionState.Closed;
        public override void ChangeDatabase(string databaseName) => throw NotAvailable();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw NotAvailable();
        /// <summary>
        /// Throws even on a closed connection, whereas the real provider's CreateCommand returns an
        /// iDB2Command without reaching a server.
        /// </summary>
        protected override DbCommand CreateDbCommand() => throw NotAvailable();

        private static Exception NotAvailable() =>
            new iDB2Exception("The IBM DB2 data provider (IBM.Data.DB2.iSeries) is not available on this platform; DB2 databases cannot be reached.");
    }

    /// <summary>Never created here (no connection opens); the connector only tests for the type.</summary>
    public abstract class iDB2DataReader : DbDataReader
    {
    }
}
