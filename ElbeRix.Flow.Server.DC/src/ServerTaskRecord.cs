/*
 * Task entry linking a user login to a workflow and an execution, with an integer bucket and a
 * creation time; the parameterless constructor leaves every value at its default.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerTaskRecord
    {
        public ServerTaskRecord()
        {
        }

        public ServerTaskRecord(string login, Guid workflowIdentity, Guid executionIdentity, int bucket, DateTime created)
        {
            Login = login;
            WorkflowIdentity = workflowIdentity;
            ExecutionIdentity = executionIdentity;
            Bucket = bucket;
            Created = created;
        }

        public string Login { get; set; }
        public Guid WorkflowIdentity { get; set; }
        public Guid ExecutionIdentity { get; set; }
        public int Bucket { get; set; }
        public DateTime Created { get; set; }
    }
}
