/*
 * This is the shape ExecuteJsonAuthenticated serializes for RPC callers. Failed runs set IsSuccess
 * false and Error but leave Results unset.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ExecutionResponse
    {
        public bool IsSuccess { get; internal set; }

        public string Error { get; internal set; }

        public ITrinketSpace Results { get; internal set; }

        public SharedWorkflowOutputType OutputType { get; set; }
    }
}
