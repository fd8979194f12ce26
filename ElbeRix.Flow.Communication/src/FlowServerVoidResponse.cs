/*
 * A response for calls that return no value, built on a string result that these constructors
 * leave unset. Okay yields a success because no Failure is set.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Communication
{
    /// <summary>Response of a call that returns no value.</summary>
    public class FlowServerVoidResponse : FlowServerResponse<string>
    {
        public FlowServerVoidResponse()
        {
        }

        public FlowServerVoidResponse(FlowServerFailure failure) : base(failure)
        {
        }

        public static FlowServerVoidResponse Okay() => new FlowServerVoidResponse();
    }
}
