using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    /// <summary>Base of the requests of a miscellaneous operation.</summary>
    public class MiscOperationRequest
    {
        public Guid CorrelationId { get; set; }
    }
}
