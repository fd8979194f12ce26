/*
 * Returns a miscellaneous operation's result, either a MiscOperationResponse subclass or HasFailed
 * set with error text.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Shared.Misc
{
    public class MiscOperationResponseMessage : MessageBase
    {
        public string ErrorMessage { get; set; }
        public bool HasFailed { get; set; }
        public MiscOperationResponse Response { get; set; }
    }
}
