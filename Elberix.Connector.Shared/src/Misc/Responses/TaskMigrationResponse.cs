/*
 * Holds the result of a task migration: the migrated configuration, or MigrationFailed set with an
 * error message.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    public class TaskMigrationResponse : MiscOperationResponse
    {
        public string ErrorMessage { get; set; }
        public MigratedTaskConfiguration MigratedTaskConfig { get; set; }
        public bool MigrationFailed { get; set; }
    }
}
