/*
 * A server call's answer holds either a Result or a Failure, and a non-null Failure alone decides
 * which. Implicit conversions let a method return a plain value or a failure directly. WhenFailure
 * and WhenSuccess return the same instance, so handlers can be chained.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Communication
{
    /// <summary>Answer of a server API call: either a result or a failure.</summary>
    public class FlowServerResponse <T>
    {
        /// <summary>
        /// With nothing set, the response counts as a success with a default Result.
        /// </summary>
        public FlowServerResponse()
        {
        }

        public FlowServerResponse(T result)
        {
            Result = result;
        }

        public FlowServerResponse(FlowServerFailure failure)
        {
            Failure = failure;
        }

        public T Result { get; set; }
        public FlowServerFailure Failure { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool IsFailure => Failure != null;
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSuccess => Failure == null;

        public FlowServerResponse<T> WhenFailure(Action<FlowServerFailure> action)
        {
            if (IsFailure) action(Failure);
            return this;
        }

        public FlowServerResponse<T> WhenSuccess(Action<T> action)
        {
            if (IsSuccess) action(Result);
            return this;
        }

        public static implicit operator FlowServerResponse<T>(FlowServerFailure failure) => new FlowServerResponse<T>(failure);

        public static implicit operator FlowServerResponse<T>(T result) => new FlowServerResponse<T>(result);
    }
}
