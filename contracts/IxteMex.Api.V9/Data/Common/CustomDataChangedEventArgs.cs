using System;

namespace IxteMex.Api.Data.Common
{
    public class CustomDataChangedEventArgs : EventArgs
    {
        public CustomDataChangedEventArgs(string key, decimal value, EntityEventType eventType)
        {
            Key = key;
            Value = value;
            EventType = eventType;
        }

        public string Key { get; set; }

        public decimal Value { get; set; }

        public EntityEventType EventType { get; set; }
    }
}
