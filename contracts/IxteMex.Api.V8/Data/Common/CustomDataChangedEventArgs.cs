using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// Tells a plug-in that a value of its own stored data was added, changed or removed.
    /// </summary>
    [Serializable]
    public sealed class CustomDataChangedEventArgs : EventArgs
    {
        public CustomDataChangedEventArgs(string key, string value, EntityEventType eventType)
        {
            Key = key;
            Value = value;
            EventType = eventType;
        }

        public string Key { get; }

        public string Value { get; }

        public EntityEventType EventType { get; }
    }
}
