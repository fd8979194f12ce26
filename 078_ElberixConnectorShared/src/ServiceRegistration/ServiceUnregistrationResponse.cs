using System;
using System.Collections.Generic;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceUnregistrationResponse : MessageBase
    {
        public bool UnregistrationSuccessful { get; set; }
    }
}
