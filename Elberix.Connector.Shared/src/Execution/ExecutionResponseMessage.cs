/*
 * Holds the result of an execution: response text, or HasFailed with error text, a client
 * authentication failure flag, and binary data keyed by Guid.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Execution
{
    public class ExecutionResponseMessage : MessageBase
    {
        public Dictionary<Guid, byte[]> BinaryData { get; set; }
        public bool ClientAuthenticationFailed { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasFailed { get; set; }
        public string Response { get; set; }
    }
}
