namespace ElbeRix.Flow.Designer.MessagePassing
{
    /// <summary>
    /// A payload and the kind of change it reports.
    /// </summary>
    public class Message<T> : IMessage<T>
    {
        public Message(T messageObject, MessageChangeType messageChangeType)
        {
            MessageObject = messageObject;
            MessageChangeType = messageChangeType;
        }

        public MessageChangeType MessageChangeType { get; }

        public T MessageObject { get; }
    }
}
