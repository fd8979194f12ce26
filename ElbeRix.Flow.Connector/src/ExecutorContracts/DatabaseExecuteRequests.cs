/*
 * Data contracts passed between components. DatabaseSettings is a serializable copy of
 * DatabaseConnectionParameters that can cross an AppDomain or wire boundary and be turned back
 * into parameters; the request and response types carry a query, its parameters, the flow user and
 * access token, and the outcome of running it. The ping types carry a liveness flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MySql.Data.MySqlClient;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.Database.IFS9;
using Oracle.ManagedDataAccess.Client;
using System.Data.OleDb;
using System.Data.SqlClient;
using IBM.Data.DB2.Core;
using IBM.Data.DB2.iSeries;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.Database.IFS10;

namespace ElbeRix.Flow.Connector.ExecutorContracts
{
    /// <summary>
    /// Request object used to communicate between components
    /// </summary>
    [Serializable]
    [DataContract]
    internal class DatabaseSettings
    {
        #region Application Db Settings
        /// <summary>
        /// Each settings member maps one to one to a property or constructor argument of
        /// DatabaseConnectionParameters.
        /// </summary>
        [DataMember]
        public string ConnectorInstanceName { get; set; }
        [DataMember]
        public string DefaultPassword { get; set; }

        [DataMember]
        public string Instance { get; set; }
        [DataMember]
        public bool UseOpenIdLogin { get; set; }
        [DataMember]
        public bool RunAsFlowUser { get; set; }
        [DataMember]
        public bool UsePooling { get; set; }

        [DataMember]
        public string InitializationCommandText { get; set; }
        [DataMember]
        public string CleanupCommandText { get; set; }

        [DataMember]
        public string DefaultUserId { get; set; }
        [DataMember]
        public DatabaseType DatabaseType { get; set; }

        [DataMember] public int? CommandTimeout { get; set; }
        [DataMember] public int? ConnectionTimeout { get; set; }
        #endregion

        /// <summary>
        /// Copies every setting, including UseOpenIdLogin and RunAsFlowUser, so a round trip
        /// through ToDatabaseConnectionParameters keeps them.
        /// </summary>
        public static DatabaseSettings FromDatabaseConnectionParameters(DatabaseConnectionParameters connectionParameters)
        {
            return new DatabaseSettings()
            {
                ConnectorInstanceName = connectionParameters.ConnectorInstanceName,
                DatabaseType = connectionParameters.DatabaseType,
                InitializationCommandText = connectionParameters.InitializationCommandText,
                CleanupCommandText = connectionParameters.CleanupCommandText,
                UseOpenIdLogin = connectionParameters.UseOpenIdLogin,
                DefaultPassword = connectionParameters.DefaultPassword,
                RunAsFlowUser = connectionParameters.RunAsFlowUser,
                UsePooling = connectionParameters.UsePooling,
                Instance = connectionParameters.Instance,
                DefaultUserId = connectionParameters.DefaultUserId,
                CommandTimeout = connectionParameters.CommandTimeout,
                ConnectionTimeout = connectionParameters.ConnectionTimeout
            };
        }

        /// <summary>
        /// Builds fresh parameters, which also selects the DatabaseLanguage again from
        /// DatabaseType; an unsupported type throws here.
        /// </summary>
        public DatabaseConnectionParameters ToDatabaseConnectionParameters()
        {
            return new DatabaseConnectionParameters(
                ConnectorInstanceName, DatabaseType, UseOpenIdLogin, DefaultUserId, DefaultPassword, RunAsFlowUser,
                Instance, InitializationCommandText, CleanupCommandText, CommandTimeout, ConnectionTimeout, UsePooling);
        }
    }

    [DataContract]
    public class ExecuteMultipleRecordsQueryRequest
    {
        [DataMember]
        public string Query { get; set; }

        /// <summary>
        /// Internal members still carry DataMember, so the settings and the access token travel
        /// with the request.
        /// </summary>
        [DataMember]
        internal DatabaseSettings DatabaseSettings { get; set; }
        [DataMember]
        internal string AccessToken { get; set; }
        [DataMember]
        public string FlowUser { get; set; }
        /// <summary>
        /// Named values sent along with the query text.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> Parameters { get; set; }
    }

    [DataContract]
    public class ExecuteMultipleRecordsQueryResponse
    {
        /// <summary>
        /// The multi-record result is carried as one string.
        /// </summary>
        [DataMember]
        public string Results { get; set; }
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
    }

    [DataContract]
    public class ExecuteSingleValueQueryRequest
    {
        [DataMember]
        public string Query { get; set; }
        [DataMember]
        internal DatabaseSettings DatabaseSettings { get; set; }
        [DataMember]
        internal string AccessToken { get; set; }
        [DataMember]
        public string FlowUser { get; set; }
        [DataMember]
        public Dictionary<string, object> Parameters { get; set; }
    }

    [DataContract]
    public class ExecuteSingleValueQueryResponse
    {
        /// <summary>
        /// A single value is carried as an untyped object.
        /// </summary>
        [DataMember]
        public object Results { get; set; }
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
    }

    [DataContract]
    public class PingRequest
    {
    }

    [DataContract]
    public class PingResponse
    {
        [DataMember]
        public bool Alive { get; set; }
    }
}
