/*
 * Carries one Studio crash report to FlowHome as a single string.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport
{
    public class FlowHomeCreateStudioCrashReportRequest
    {
        public string Data { get; set; }
    }
}
