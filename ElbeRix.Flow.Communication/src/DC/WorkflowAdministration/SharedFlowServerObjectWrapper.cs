/*
 * Wraps a single server object reference, which may be null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectWrapper
    {
        public SharedFlowServerObject ServerObjectOrNull { get; set; }
    }
}
