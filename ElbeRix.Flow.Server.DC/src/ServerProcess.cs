/*
 * Server record of a workflow process: its identity and calculated identity, workflow version,
 * owner with owner sitting key, participants and the sitting it was started by.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerProcess
    {
        public Guid StartedBySitting { get; set; }
        public Guid ProcessIdentity { get; set; }
        public ServerProcess()
        {
        }

        /// <summary>
        /// Leaves StartedBySitting at Guid.Empty; the participants array is stored by reference, so
        /// later changes to it show here.
        /// </summary>
        public ServerProcess(Guid processIdentity, Guid workflowVersion, string[] participants, string owner, Guid ownerSittingKey, string calculatedProcessIdentity)
        {
            ProcessIdentity = processIdentity;
            WorkflowVersion = workflowVersion;
            Participants = participants;
            Owner = owner;
            OwnerSittingKey = ownerSittingKey;
            CalculatedProcessIdentity = calculatedProcessIdentity;
        }

        public Guid WorkflowVersion { get; set; }
        public string[] Participants { get; set; }
        public string Owner { get; set; }
        public Guid OwnerSittingKey { get; set; }
        public string CalculatedProcessIdentity { get; set; }
    }
}
