/*
 * Request to execute one connector task within a process and workflow version: the packed
 * arguments, a token and password with a flag saying whether the password is encrypted, and flags
 * allowing SQLite tables and treasures for tables.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedConnectorTaskExecutionRequest
    {
        public Guid ConnectorTaskId { get; set; }
        public Guid ExecutionId { get; set; }
        public Guid ProcessId { get; set; }
        public bool AllowSQLiteTables { get; set; }
        public bool IsPasswordEncrypted { get; set; }
        public bool UseTreasuresForTables { get; set; }
        public PackedContent Arguments { get; set; }
        public string DesignerLabel { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public Guid WorkflowIdentity { get; set; }
        public Guid WorkflowVersion { get; set; }
    }
}
