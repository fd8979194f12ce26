using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared
{
    /// <summary>The answer to a relay message.</summary>
    public class RelayMessageResponse : MessageBase
    {
        public RelayMessage Message { get; set; }
    }
}
