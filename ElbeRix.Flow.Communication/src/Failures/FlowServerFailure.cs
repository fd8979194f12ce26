using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>Why a server call failed; sent to the client with the failure.</summary>
    public class FlowServerFailure
    {
        public FlowServerFailureReason Reason { get; set; }
        public string DetailText { get; set; }
        public bool IsUserError { get; set; }
        public List<string> Arguments { get; set; } = new List<string>();

        public override string ToString() => string.IsNullOrEmpty(DetailText) ? Reason.ToString() : Reason + ": " + DetailText;
        /// <summary>The text shown to the user: the detail text, or the reason when there is none.</summary>
        public string Message() => string.IsNullOrEmpty(DetailText) ? Reason.ToString() : DetailText;
    }
}
