/*
 * Outcome of migrating a task configuration: the migrated string, a failure flag and an error
 * message.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedConnectorTaskMigrationResults
    {
        public string ErrorMessage { get; set; }
        public string MigratedTaskConfig { get; set; }
        public bool MigrationFailed { get; set; }
    }
}
