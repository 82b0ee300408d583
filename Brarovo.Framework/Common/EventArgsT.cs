using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Event data of one value (serializable: remote events, such as the agent's responses, carry it between processes).</summary>
    [Serializable]
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>Event data of a value and what it is about.</summary>
    public class EventArgs<TSender, TValue> : EventArgs
    {
        public EventArgs(TSender sender, TValue value)
        {
            Sender = sender;
            Value = value;
        }

        public TSender Sender { get; }

        public TValue Value { get; }
    }
}
