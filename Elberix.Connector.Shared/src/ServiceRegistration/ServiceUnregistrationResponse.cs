/*
 * Tells a connector service whether its unregistration succeeded.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceUnregistrationResponse : MessageBase
    {
        public bool UnregistrationSuccessful { get; set; }
    }
}
