/*
 * Copies a BarTender engine Message into a serializable data contract, keeping its category, ID,
 * text and severity so they can be returned to callers.
 */
using Seagull.BarTender.Print;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class BtMessage
    {
        /// <summary>
        /// Severity is stored as its enum name through ToString, so the contract carries a string
        /// rather than the numeric enum value.
        /// </summary>
        public static BtMessage FromMessage(Message message)
        {
            return new BtMessage
            {
                Category = message.Category,
                ID = message.ID,
                Text = message.Text,
                Severity = message.Severity.ToString()
            };
        }

        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public int ID { get; private set; }

        [DataMember]
        public string Severity { get; private set; }

        [DataMember]
        public string Category { get; private set; }
    }
}
