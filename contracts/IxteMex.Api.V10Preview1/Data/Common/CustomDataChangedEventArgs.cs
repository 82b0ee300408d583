using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class CustomDataChangedEventArgs
    {
        public CustomDataChangedEventArgs(string key, string value, EntityEventType eventType)
        {
            Key = key;
            Value = value;
            EventType = eventType;
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public EntityEventType EventType { get; set; }
        public int PluginModuleId { get; set; }
    }
}
