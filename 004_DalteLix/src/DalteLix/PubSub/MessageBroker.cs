using System;
using System.Collections.Generic;

namespace DalteLix.PubSub
{
    public delegate void MessageHandler<T>(in MessagePayload<T> msg);

    /// <summary>
    /// Messages by type: what is published reaches the handlers subscribed to its type, in the
    /// order they subscribed.
    /// </summary>
    public class MessageBroker
    {
        readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

        public void Subscribe<T>(MessageHandler<T> handler)
        {
            handlers.TryGetValue(typeof(T), out var current);
            handlers[typeof(T)] = Delegate.Combine(current, handler);
        }

        public void Unsubscribe<T>(MessageHandler<T> handler)
        {
            if (handlers.TryGetValue(typeof(T), out var current))
                handlers[typeof(T)] = Delegate.Remove(current, handler);
        }

        public void Publish<T>(T data)
        {
            if (handlers.TryGetValue(typeof(T), out var current))
                (current as MessageHandler<T>)?.Invoke(new MessagePayload<T>(data));
        }
    }
}
