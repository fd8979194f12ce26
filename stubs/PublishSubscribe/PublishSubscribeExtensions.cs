// Stand-in for the PublishSubscribe.Extension library: an in-process publish/subscribe over
// extension methods on any object. Handlers are kept per subscriber and released with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PublishSubscribe.Extension
{
    public static class PublishSubscribeExtensions
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<Type, List<WeakReference>> Subscribers = new Dictionary<Type, List<WeakReference>>();
        private static readonly ConditionalWeakTable<object, List<Delegate>> Handlers = new ConditionalWeakTable<object, List<Delegate>>();

        public static void Subscribe<T>(this object subscriber, Action<T> handler) => Add(subscriber, typeof(T), handler);

        public static void SubscribeTask<T>(this object subscriber, Func<T, Task> handler) => Add(subscriber, typeof(T), handler);

        public static void Publish<T>(this object publisher) where T : new() => publisher.Publish(new T());

        /// <summary>Calls every handler for <typeparamref name="T"/>; task handlers are started, not awaited.</summary>
        public static void Publish<T>(this object publisher, T data)
        {
            foreach (var handler in HandlersFor<T>())
            {
                if (handler is Action<T> action) action(data);
                else ((Func<T, Task>)handler)(data);
            }
        }

        /// <summary>Calls every handler for <typeparamref name="T"/> and waits for the task handlers.</summary>
        public static Task PublishAsync<T>(this object publisher, T data)
        {
            var tasks = new List<Task>();
            foreach (var handler in HandlersFor<T>())
            {
                if (handler is Action<T> action) action(data);
                else tasks.Add(((Func<T, Task>)handler)(data) ?? Task.CompletedTask);
            }
            return Task.WhenAll(tasks);
        }

        private static void Add(object subscriber, Type type, Delegate handler)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            lock (Sync)
            {
                Handlers.GetOrCreateValue(subscriber).Add(handler);
                if (!Subscribers.TryGetValue(type, out var list)) Subscribers[type] = list = new List<WeakReference>();
                if (!list.Any(w => ReferenceEquals(w.Target, subscriber))) list.Add(new WeakReference(subscriber));
            }
        }

        private static List<Delegate> HandlersFor<T>()
        {
            var result = new List<Delegate>();
            lock (Sync)
            {
                if (!Subscribers.TryGetValue(typeof(T), out var list)) return result;
                // Collected subscribers and disposed controls receive nothing more.
                list.RemoveAll(w => !(w.Target is object s) || (s is Control c && c.IsDisposed));
                foreach (var weak in list)
                {
                    var subscriber = weak.Target;
                    if (subscriber != null && Handlers.TryGetValue(subscriber, out var handlers))
                    {
                        result.AddRange(handlers.Where(d => d is Action<T> || d is Func<T, Task>));
                    }
                }
            }
            return result;
        }
    }
}
