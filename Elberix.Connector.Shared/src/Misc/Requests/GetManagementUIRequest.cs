/*
 * Requests the management UI for a given flow user and flow role.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    public class GetManagementUIRequest : MiscOperationRequest
    {
        public string FlowUser { get; set; }
        public string FlowRole { get; set; }
    }
}
