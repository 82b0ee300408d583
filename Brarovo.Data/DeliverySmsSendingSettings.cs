/*
 * Holds a persisted root entity with the notification mode, a push address, and one
 * DeliverySmsSendingSetting (a send flag and a message template) per event type. DeliverySettings
 * reaches this entity through its SmsSendingSettings property.
 */
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Настройки SMS-уведомлений
    /// </summary>

    [RootEntity()]
    [DataClass("DeliverySmsSendingSettings")]
    public class DeliverySmsSendingSettings : PersistedEntity {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliverySmsSendingSettings() : base() {}

        /// <summary>
        /// Создать настройки SMS-уведомлений Delivery
        /// </summary>
        /// <param name="id"> Id </param>
        public DeliverySmsSendingSettings(System.Guid id) : base(id) {
        }

        /// <summary>
        /// The map is created with the object and is readonly, so it is never null and is always
        /// the same instance, and callers edit it in place. Keys are unique: Add with an existing
        /// event type throws, while the indexer replaces the entry.
        /// </summary>
        [NotNullField()]
        [HasDefaultValue()]
        private readonly System.Collections.Generic.Dictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting> eventSettings = new System.Collections.Generic.Dictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting>();
        /// <summary>
        /// Элементы настроек уведомлений о событиях
        /// </summary>
        public System.Collections.Generic.Dictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting> EventSettings {
            get {
                return eventSettings;
            }
        }

        /// <summary>
        /// Режим уведомления
        /// </summary>
        public DeliverySmsSendingMode Mode {
            get {
                return mode;
            }

            set {
                this.mode = value;
            }
        }

        /// <summary>
        /// DeliverySmsSendingMode is a class, so this field is null until Mode is assigned; neither
        /// constructor sets it.
        /// </summary>
        private DeliverySmsSendingMode mode;
        /// <summary>
        /// Starts as an empty string rather than null, and the setter stores whatever value it
        /// gets.
        /// </summary>
        [HasDefaultValue()]
        private string pushUrl = "";
        /// <summary>
        /// Адрес к PUSH-сервису
        /// </summary>
        public string PushUrl {
            get {
                return pushUrl;
            }

            set {
                this.pushUrl = value;
            }
        }
    }
}
