/*
 * Keeps a lock-guarded list of listeners. Publish calls each of them outside the lock with the
 * message's payload and change type.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.MessagePassing
{
    /// <summary>
    /// Delivers each published message to every listener subscribed at that moment, in
    /// subscription order. A listener that subscribes twice is called once.
    /// </summary>
    public class MessageHandler<T> : IMessageHandler<T> where T : class
    {
        private readonly List<IMessageListener<T>> listeners = new List<IMessageListener<T>>();
        private readonly object sync = new object();

        public void Subscribe(IMessageListener<T> listener)
        {
            lock (sync)
            {
                // Null listeners and ones already present are ignored, so each listener is called
                // once per message.
                if (listener != null && !listeners.Contains(listener))
                    listeners.Add(listener);
            }
        }

        public void Unsubscribe(IMessageListener<T> listener)
        {
            lock (sync)
            {
                listeners.Remove(listener);
            }
        }

        public void Publish(IMessage<T> message)
        {
            if (message == null)
                return;
            IMessageListener<T>[] current;
            lock (sync)
            {
                // A snapshot taken under the lock lets listeners subscribe or unsubscribe while
                // they are being called; such changes take effect from the next message.
                current = listeners.ToArray();
            }
            foreach (var listener in current)
                listener.MessageReceived(message.MessageObject, message.MessageChangeType);
        }
    }
}
