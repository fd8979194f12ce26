/*
 * Asks a connector service to run one workflow step or trigger for a connector. It carries
 * parameters, operation information, username and password, a client access token with its type,
 * workflow details, and binary attachments.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Execution
{
    public class ExecutionRequestMessage : MessageBase
    {
        /// <summary>
        /// Attachments are keyed by Guid; ExecutionResponseMessage returns binary data in the same
        /// dictionary shape.
        /// </summary>
        public Dictionary<Guid, byte[]> BinaryData { get; set; }
        public string ClientAccessToken { get; set; }
        public string ClientAccessTokenType { get; set; }
        public Guid ConnectorId { get; set; }
        public bool IsTrigger { get; set; }
        public string OperationInformation { get; set; }
        public string Parameters { get; set; }
        public string Password { get; set; }
        public string TargetName { get; set; }
        public string Username { get; set; }
        public WorkflowDetails WorkflowDetails { get; set; }
    }
}
