// Stand-in for Oracle.ManagedDataAccess.Client (Oracle Data Provider for .NET): no Oracle provider is available on this
// platform, so a connection builds its connection string but Open fails with a clear message.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        BFile = 101, Blob = 102, Byte = 103, Char = 104, Clob = 105, Date = 106, Decimal = 107, Double = 108, Long = 109,
        LongRaw = 110, Int16 = 111, Int32 = 112, Int64 = 113, IntervalDS = 114, IntervalYM = 115, NClob = 116, NChar = 117,
        NVarchar2 = 119, Raw = 120, RefCursor = 121, Single = 122, TimeStamp = 123, TimeStampLTZ = 124, TimeStampTZ = 125,
        Varchar2 = 126, XmlType = 127, Boolean = 134
    }

    public sealed class OracleException : DbException
    {
        public OracleException(string message) : base(message) { }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource { get => Get("Data Source"); set => this["Data Source"] = value; }
        public string UserID { get => Get("User Id"); set => this["User Id"] = value; }
        public string Password { get => Get("Password"); set => this["Password"] = value; }
        /// <summary>
        /// Only a stored value reading exactly "False" turns pooling off here, so a connection
        /// string with "pooling=false" still reports true, whereas ODP.NET reads the value without
        /// regard to case.
        /// </summary>
        public bool Pooling { get => Get("Pooling") != "False"; set => this["Pooling"] = value; }
        public int ConnectionTimeout { get => GetInt("Connection Timeout"); set => this["Connection Timeout"] = value; }
        public int ConnectionLifeTime { get => GetInt("Connection Lifetime"); set => this["Connection Lifetime"] = value; }
        public int DecrPoolSize { get => GetInt("Decr Pool Size"); set => this["Decr Pool Size"] = value; }
        public int IncrPoolSize { get => GetInt("Incr Pool Size"); set => this["Incr Pool Size"] = value; }
        public int MaxPoolSize { get => GetInt("Max Pool Size"); set => this["Max Pool Size"] = value; }
        public int MinPoolSize { get => GetInt("Min Pool Size"); set => this["Min Pool Size"] = value; }

        private string Get(string key) => TryGetValue(key, out var value) ? Convert.ToString(value) : string.Empty;
        /// <summary>
        /// A key that is missing or not a number gives 0 here, whereas ODP.NET reports its
        /// defaults, such as 100 for Max Pool Size.
        /// </summary>
        private int GetInt(string key) => int.TryParse(Get(key), out var value) ? value : 0;
    }

    public sealed class OracleConnection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database => string.Empty;
        public override string DataSource => new OracleConnectionStringBuilder { ConnectionString = ConnectionString }.DataSource;
        public override string ServerVersion => throw NotAvailable();
        public override ConnectionState State => state;

        /// <summary>
        /// Open always throws here, so State never leaves Closed, whereas ODP.NET connects to the
        /// data source.
        /// </summary>
        public override void Open() => throw NotAvailable();
        public override void Close() => state = ConnectionState.Closed;
        public override void ChangeDatabase(string databaseName) => throw NotAvailable();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw NotAvailable();
        protected override DbCommand CreateDbCommand() => throw NotAvailable();

        private static Exception NotAvailable() =>
            new OracleException("The Oracle Data Provider (Oracle.ManagedDataAccess) is not available on this platform; Oracle databases cannot be reached.");
    }

    /// <summary>Never created here (no connection opens); the connector only tests for the type.</summary>
    public abstract class OracleCommand : DbCommand
    {
    }

    /// <summary>Never created here (no connection opens); the connector only tests for the type.</summary>
    public abstract class OracleParameter : DbParameter, IDisposable
    {
        public OracleDbType OracleDbType { get; set; }

        public abstract void Dispose();
    }

    /// <summary>Never created here (no connection opens); the connector only tests for the type.</summary>
    public abstract class OracleDataReader : DbDataReader
    {
    }
}
