/*
 * Pairs a miscellaneous operation with its request object, a MiscOperationRequest subclass such as
 * TestCredentialsRequest.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.Shared.Misc.Requests;

namespace Elberix.Connector.Shared.Misc
{
    public class MiscOperationRequestMessage : MessageBase
    {
        public MiscOperation Operation { get; set; }
        public MiscOperationRequest Request { get; set; }
    }
}
