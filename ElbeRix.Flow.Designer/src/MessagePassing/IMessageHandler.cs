/*
 * Contract for subscribing listeners, publishing messages to them, and unsubscribing them.
 */
namespace ElbeRix.Flow.Designer.MessagePassing
{
    public interface IMessageHandler<T> where T : class
    {
        void Subscribe(IMessageListener<T> listener);

        void Publish(IMessage<T> message);

        void Unsubscribe(IMessageListener<T> listener);
    }
}
