/*
 * Diagnostic contexts for server requests. The connector-task context reports its task, workflow
 * version and login as key/value pairs for measurement lines and reports; the checkpoint context
 * reports none.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Diagnostic.Contexts
{
    /// <summary>
    /// Server request: running one connector task (for availability monitoring).
    /// </summary>
    public class ServerExecuteConnectorTaskContext : DiagnosticContext
    {
        public Guid ConnectorTaskId { get; set; }
        public Guid WorkflowVersion { get; set; }
        public string Login { get; set; }

        /// <summary>
        /// Built anew on each read, so log lines show the values current at the moment they are
        /// written.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, string>> Properties => new[]
        {
            new KeyValuePair<string, string>(nameof(ConnectorTaskId), ConnectorTaskId.ToString()),
            new KeyValuePair<string, string>(nameof(WorkflowVersion), WorkflowVersion.ToString()),
            new KeyValuePair<string, string>(nameof(Login), Login)
        };
    }

    /// <summary>
    /// Server request: reading checkpoints.
    /// </summary>
    public class ServerGetCheckpointsContext : DiagnosticContext
    {
    }
}
