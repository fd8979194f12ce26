// Stand-in for IFS's ADO.NET provider (Ifs.Fnd.Data): the connection the Database connector (ElbeRix.Flow.Connector)
// opens for IFS 9 and IFS 10, on the IFS server of the access provider's stand-in (its database file and its users).
using System.Data;
using System.Data.Common;
using Ifs.Fnd.AccessProvider;
using Mono.Data.Sqlite;

namespace Ifs.Fnd.Data
{
    /// <summary>
    /// A connection to an IFS server ("server=...;User Id=...;Password=..."): the access provider's connection finds the
    /// server's database and checks the user; its commands run SQL there and PL/SQL method calls through the access
    /// provider. RunAs names the user the session acts as; sign-on with an access token is refused, since the stand-in
    /// has no identity provider to check it against.
    /// </summary>
    public class FndAPConnection : ADONetProvider.FndAPConnection
    {
        public FndAPConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string RunAs { get; set; }

        public string AccessToken { get; set; }

        internal string UserId
        {
            get { return Setting("User Id"); }
        }

        internal string Password
        {
            get { return Setting("Password"); }
        }

        public override void Open()
        {
            if (!string.IsNullOrEmpty(AccessToken))
            {
                throw new FndSystemException("Access denied.", new FndSecurityException($"The access token of {UserId} could not be validated."));
            }

            base.Open();
            using (var dual = CreateCommand())
            {
                // Oracle's one-row table, which the connector's credential check selects sysdate from.
                dual.CommandText = "CREATE TEMP VIEW dual AS SELECT datetime('now') AS sysdate";
                dual.ExecuteNonQuery();
            }
            if (!string.IsNullOrEmpty(RunAs) && (long)IfsSystem.Scalar(DataSource, "SELECT count(*) FROM fnd_user WHERE identity = upper(:p1)", RunAs) == 0)
            {
                Close();
                throw new FndSystemException("Access denied.", new FndSecurityException($"The user {RunAs} does not exist."));
            }
        }

        /// <summary>Deferred, so that the method calls the access provider runs beside it can still write.</summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return base.BeginDbTransaction(IsolationLevel.ReadCommitted);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new FndAPCommand(this, (SqliteCommand)base.CreateDbCommand());
        }

        private string Setting(string key)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            return builder.TryGetValue(key, out var value) ? (string)value : null;
        }
    }
}
