// Small working replacement of the Fs framework, written from its callers: named messages of one
// value type, handed to every subscriber of that name.
using System;
using System.Collections.Generic;
using Fs.Message;

namespace Fs.Message
{
    public class MessageAggregator<T>
    {
        public static readonly MessageAggregator<T> Instance = new MessageAggregator<T>();

        private readonly Dictionary<string, Action<T>> _subscribers = new Dictionary<string, Action<T>>();

        public void Subscribe(string name, Action<T> handler)
        {
            _subscribers[name] = _subscribers.GetValueOrDefault(name) + handler;
        }

        public void Publish(string name, T value)
        {
            _subscribers.GetValueOrDefault(name)?.Invoke(value);
        }

        public void ClearSubscribes()
        {
            _subscribers.Clear();
        }
    }
}

namespace Fs.Extension
{
    public static class MessageExtension
    {
        public static void Publish<T>(this object sender, string name, T value)
        {
            MessageAggregator<T>.Instance.Publish(name, value);
        }
    }
}
