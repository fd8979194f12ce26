/*
 * Pairs a server object with its data, held as a string, in one data contract.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectWithData
    {
        public string Data { get; set; }
        public SharedFlowServerObject SharedFlowServerObject { get; set; }
    }
}
