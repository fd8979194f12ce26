/*
 * Asks for a task configuration, given as text with its source version, to be migrated to another
 * connector.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    public class TaskMigrationRequest : MiscOperationRequest
    {
        public string FromVersion { get; set; }
        public string TaskConfig { get; set; }
        public Guid ToConnectorId { get; set; }
    }
}
