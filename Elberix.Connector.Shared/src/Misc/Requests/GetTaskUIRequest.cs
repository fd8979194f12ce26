/*
 * Requests the task UI for a given flow user and flow role, plus an InformationOnly flag.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    public class GetTaskUIRequest : MiscOperationRequest
    {
        public string FlowUser { get; set; }
        public string FlowRole { get; set; }
        public bool InformationOnly { get; set; }
    }
}
