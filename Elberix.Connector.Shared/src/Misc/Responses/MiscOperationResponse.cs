using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Responses
{
    /// <summary>Base of the responses of a miscellaneous operation.</summary>
    public class MiscOperationResponse
    {
        public Guid CorrelationId { get; set; }
    }
}
