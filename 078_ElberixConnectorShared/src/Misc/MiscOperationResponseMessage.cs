using System;
using System.Collections.Generic;
using Elberix.Connector.Shared.Misc.Responses;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Shared.Misc
{
    public class MiscOperationResponseMessage : MessageBase
    {
        public string ErrorMessage { get; set; }
        public bool HasFailed { get; set; }
        public MiscOperationResponse Response { get; set; }
    }
}
