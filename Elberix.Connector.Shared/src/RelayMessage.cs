using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared
{
    /// <summary>Carries another message, serialized, through the connector service design channel.</summary>
    public class RelayMessage : MessageBase
    {
        public byte[] Message { get; set; }

        /// <summary>Wraps the message (serialized with its type) and takes over its correlation id and user.</summary>
        public void AddMessage(MessageBase message)
        {
            CorrelationId = message.CorrelationId;
            FlowUser = FlowUser ?? message.FlowUser;
            Message = ConnectorServiceMessage.Serialize(message);
        }

        /// <summary>Wraps a payload that is serialized already.</summary>
        public void AddMessage(byte[] payload)
        {
            Message = payload;
        }

        public string ToBase64String() => Convert.ToBase64String(ConnectorServiceMessage.Serialize(this));

        public static RelayMessage FromBase64String(string text) => ConnectorServiceMessage.Deserialize<RelayMessage>(Convert.FromBase64String(text));
    }
}
