using System;
using System.Collections.Generic;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceUnregisterRequestMessage : MessageBase
    {
        public Guid Id { get; set; }
    }
}
