/*
 * Holds a workflow's result space and output type, and only code in this assembly can set them.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ExecutionGetResponse
    {
        public ITrinketSpace Results { get; internal set; }

        internal SharedWorkflowOutputType OutputType { get; set; }
    }
}
