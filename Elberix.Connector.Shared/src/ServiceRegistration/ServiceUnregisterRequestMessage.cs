/*
 * Asks the server to remove the connector service registered under Id.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceUnregisterRequestMessage : MessageBase
    {
        public Guid Id { get; set; }
    }
}
