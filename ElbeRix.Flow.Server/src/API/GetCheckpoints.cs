/*
 * Returns server checkpoints grouped by CheckpointService over GET, using its own diagnostic
 * context. The results can be limited to checkpoints from a time given in the CHECKPOINT_FROM
 * query parameter.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.Services;

namespace ElbeRix.Flow.Server.API
{
    public class GetCheckpoints : BaseHandler<IEnumerable<ServerCheckpointGroup>>
    {
        public override FlowServerResponse<IEnumerable<ServerCheckpointGroup>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            var checkpointFrom = context.Request.QueryString["CHECKPOINT_FROM"];

            // A missing or unparsable value returns all checkpoints. A parsed time is moved one
            // second later before querying, so 10:15:30 becomes 10:15:31. DateTime.TryParse uses
            // the current culture.
            var checkpoints = string.IsNullOrEmpty(checkpointFrom) || !DateTime.TryParse(checkpointFrom, out var dateTime) 
                ? CheckpointService.GetCheckpoints() 
                : CheckpointService.GetCheckpoints(dateTime.AddSeconds(1));

            return new FlowServerResponse<IEnumerable<ServerCheckpointGroup>>(CheckpointService.GroupCheckpoints(checkpoints));
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetCheckpoints";
        }

        protected override DiagnosticContext GetDiagnosticContext()
        {
            return new ServerGetCheckpointsContext();
        }
    }
}
