/*
 * Contravariant callback receiving a published object with its change kind.
 */
namespace ElbeRix.Flow.Designer.MessagePassing
{
    public interface IMessageListener<in T> where T : class
    {
        void MessageReceived(T messageObject, MessageChangeType messageChangeType);
    }
}
