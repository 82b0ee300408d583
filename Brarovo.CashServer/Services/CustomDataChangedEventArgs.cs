using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Reports a change to one plugin's custom data item.
    /// </summary>
    public sealed class CustomDataChangedEventArgs : EventArgs {
        /// <summary>
        /// Id of the plugin module the custom data item belongs to
        /// </summary>
        public int PluginModuleId { get; }
        /// <summary>
        /// Key of custom data item
        /// </summary>
        public string Key { get; }
        /// <summary>
        /// Value of custom data item
        /// </summary>
        public string Value { get; }
        /// <summary>
        /// Type of event on Entity (Insert, Update, Remove)
        /// </summary>
        public EntityEventType EventType { get; }

        /// <summary>
        /// Event with custom data changes notification
        /// </summary>
        /// <param name="pluginModuleId">PluginModuleId</param>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <param name="eventType">EventType</param>
        public CustomDataChangedEventArgs(int pluginModuleId, string key, string value, EntityEventType eventType) {
            // Key and value must both be non-null, even for a Remove event. An empty string is
            // still accepted.
            if(key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if(value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            PluginModuleId = pluginModuleId;
            Key = key;
            Value = value;
            EventType = eventType;
        }
    }
}
