using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    /// <summary>Asks a connector service whether it is up.</summary>
    public class GetServiceStatusRequest : MiscOperationRequest
    {
    }
}
