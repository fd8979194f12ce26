/*
 * Covariant message pairing a changed object with its change kind.
 */
namespace ElbeRix.Flow.Designer.MessagePassing
{
    public interface IMessage<out T>
    {
        MessageChangeType MessageChangeType { get; }

        T MessageObject { get; }
    }
}
