/*
 * Holds FlowHome's answer to a crash report: whether an email was sent.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport
{
    public class FlowHomeCreateStudioCrashReportResponse
    {
        public bool EmailSent { get; set; }
    }
}
