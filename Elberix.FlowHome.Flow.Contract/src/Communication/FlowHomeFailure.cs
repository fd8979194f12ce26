using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication
{
    /// <summary>Failure reported by the FlowHome service, or by the call to it.</summary>
    public class FlowHomeFailure
    {
        public string Error { get; set; }
    }
}
