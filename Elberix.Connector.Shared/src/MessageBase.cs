using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared
{
    /// <summary>Base of every message exchanged with an on-premise connector service.</summary>
    public class MessageBase
    {
        public Guid CorrelationId { get; set; }
        public DateTime CreationTime { get; set; } = DateTime.UtcNow;
        public string FlowUser { get; set; }
    }
}
