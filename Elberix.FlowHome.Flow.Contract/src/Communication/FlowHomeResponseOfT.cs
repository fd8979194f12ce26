using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.Communication
{
    /// <summary>Answer of a FlowHome call: a result or a failure.</summary>
    public class FlowHomeResponse <T>
    {
        public T Result { get; set; }
        public FlowHomeFailure Failure { get; set; }
        [JsonIgnore]
        public bool IsFailure => Failure != null;
        [JsonIgnore]
        public bool IsSuccess => Failure == null;
    }
}
