// Stand-in for IFS's ADO.NET provider (Ifs.Fnd.Data): the command of FndAPConnection, with its parameters (":name"
// binds) and readers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Ifs.Fnd.AccessProvider;
using Ifs.Fnd.AccessProvider.PLSQL;
using Mono.Data.Sqlite;

namespace Ifs.Fnd.Data
{
    /// <summary>
    /// SQL statements run on the connection's database with the parameters bound by name and give their rows; any other
    /// text is a PL/SQL method call, which the access provider runs as the connection's user with the parameters as bind
    /// variables (its OUT values are written back to the output parameters).
    /// </summary>
    public class FndAPCommand : DbCommand
    {
        private static readonly Regex SqlStatement = new Regex(@"^\s*(SELECT|WITH|INSERT|UPDATE|DELETE|REPLACE|CREATE|DROP|ALTER)\b", RegexOptions.IgnoreCase);

        private readonly FndAPConnection connection;
        private readonly SqliteCommand inner;
        private readonly FndAPParameterCollection parameters = new FndAPParameterCollection();

        internal FndAPCommand(FndAPConnection connection, SqliteCommand inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public override string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            // Setting Connection is ignored in this stub, so the command always stays on the
            // connection that created it, unlike an ADO.NET command, which takes the connection
            // assigned to it.
            set { }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
            inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return new FndAPParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Bound().ExecuteReader(behavior);
        }

        public override object ExecuteScalar()
        {
            return Bound().ExecuteScalar();
        }

        public override int ExecuteNonQuery()
        {
            if (SqlStatement.IsMatch(CommandText))
            {
                return Bound().ExecuteNonQuery();
            }

            var call = new FndPLSQLCommand(new FndConnection(connection.DataSource, connection.UserId, connection.Password), CommandText);
            var binds = new List<(FndAPParameter Parameter, FndBindVariable Bind)>();
            foreach (FndAPParameter parameter in parameters)
            {
                var direction = parameter.Direction == ParameterDirection.Input ? FndBindVariableDirection.Input
                    : parameter.Direction == ParameterDirection.InputOutput ? FndBindVariableDirection.InputOutput : FndBindVariableDirection.Output;
                var value = new FndTextAttribute();
                if (direction != FndBindVariableDirection.Output)
                {
                    value.Value = parameter.Value is DBNull ? null : parameter.Value;
                }
                var bind = new FndBindVariable(direction, parameter.ParameterName.TrimStart(':'), value);
                call.BindVariables.Add(bind);
                binds.Add((parameter, bind));
            }

            call.ExecuteNonQuery();
            foreach (var (parameter, bind) in binds)
            {
                if (bind.Direction != FndBindVariableDirection.Input)
                {
                    parameter.Value = bind.Value.Value ?? DBNull.Value;
                }
            }
            return -1;
        }

        /// <summary>The SQL command with the parameters bound by name.</summary>
        private SqliteCommand Bound()
        {
            inner.Parameters.Clear();
            foreach (FndAPParameter parameter in parameters)
            {
                inner.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
            }
            return inner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
