/*
 * Carries the login, workflow version id, argument space and language for one execution, and every
 * setter is internal to this assembly.
 */
using System;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ExecutionRequest
    {
        public string Login { get; internal set; }

        public Guid WorkflowVersion { get; internal set; }

        public ITrinketSpace Arguments { get; internal set; }
        
        public string Language { get; internal set; }
    }
}
