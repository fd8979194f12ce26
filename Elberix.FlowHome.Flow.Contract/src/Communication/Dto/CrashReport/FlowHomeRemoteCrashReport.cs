/*
 * Adds the Studio crash report operation on top of FlowHomeRemoteClient.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport
{
    /// <summary>Sends Studio crash reports to FlowHome.</summary>
    public class FlowHomeRemoteCrashReport : FlowHomeRemoteClient
    {
        /// <summary>
        /// The FlowHome address and logger are passed straight to the base client.
        /// </summary>
        public FlowHomeRemoteCrashReport(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        /// <summary>
        /// Posts the request under the name CreateStudioCrashReport and returns the base client's
        /// FlowHomeResponse wrapper around the typed reply.
        /// </summary>
        public FlowHomeResponse<FlowHomeCreateStudioCrashReportResponse> CreateStudioCrashReport(FlowHomeCreateStudioCrashReportRequest request) =>
            Post<FlowHomeCreateStudioCrashReportResponse>("CreateStudioCrashReport", request);
    }
}
