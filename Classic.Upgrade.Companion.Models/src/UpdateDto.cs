/*
 * Bundles one server-properties object with optional lists of connectors, users, workflows and
 * executions into a single payload. Each list may be null, and nothing here links entries across
 * lists.
 */
using System.Collections.Generic;
using Classic.Upgrade.Companion.Models.Entries;

namespace Classic.Upgrade.Companion.Models
{
    public class UpdateDto
    {
        public ServerPropertyDto ServerProperty
        {
            get; set;
        }
        public List<ConnectorDto>? Connectors
        {
            get; set;
        }
        public List<UserDto>? Users
        {
            get; set;
        }
        public List<WorkflowDto>? Workflows
        {
            get; set;
        }
        public List<ExecutionDto>? Executions
        {
            get; set;
        }
    }
}
