/*
 * Defines three notification modes (SMS only, push only, and push or SMS) as shared static
 * instances of an enum-like class. DeliverySmsSendingSettings.Mode holds one of them. Parse
 * restores an instance from its name, and VALUES returns all of them.
 */
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
namespace Brarovo.Data {
    /// <summary>
    /// Режим SMS-уведомлений
    /// </summary>

    [DataClass("DeliverySmsSendingMode")]
    [EnumClass()]
    public class DeliverySmsSendingMode : LocalizableName<DeliverySmsSendingMode> {
        private readonly int id;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Только SMS
        /// </summary>

        public static readonly DeliverySmsSendingMode SMS_ONLY = new DeliverySmsSendingMode("SMS_ONLY", 0);

        /// <summary>
        /// Unlike DeliverySettingsServiceType, the Ids here start at 0: SMS_ONLY is 0, PUSH_ONLY is
        /// 1 and PUSH_OR_SMS is 2.
        /// </summary>
        private DeliverySmsSendingMode(string __value, int id) {
            this.__value = __value;
            this.__nameResId = "DELIVERYSMSSENDINGMODE_NAME_" + __value;
            this.id = id;
        }

        /// <summary>
        /// Только PUSH
        /// </summary>

        public static readonly DeliverySmsSendingMode PUSH_ONLY = new DeliverySmsSendingMode("PUSH_ONLY", 1);
        /// <summary>
        /// PUSH если есть устройство, иначе SMS
        /// </summary>

        public static readonly DeliverySmsSendingMode PUSH_OR_SMS = new DeliverySmsSendingMode("PUSH_OR_SMS", 2);

        public static DeliverySmsSendingMode Parse(string value) {
            // Any string other than the three exact names, null included, ends in
            // ArgumentException rather than a fallback mode.
            switch(value) {
                case "SMS_ONLY": return SMS_ONLY;
                case "PUSH_ONLY": return PUSH_ONLY;
                case "PUSH_OR_SMS": return PUSH_OR_SMS;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliverySmsSendingMode[] VALUES {
            get {
                // Returns a new array on each call, in Id order from 0 to 2.
                return new DeliverySmsSendingMode[]{
                    SMS_ONLY,
                    PUSH_ONLY,
                    PUSH_OR_SMS};
            }
        }

        public string _Value {
            get {
                return __value;
            }
        }

        public override string NameResId {
            get {
                return __nameResId;
            }
        }

        /// <summary>
        /// Ids are only exposed here; nothing in this class maps an Id back to an instance.
        /// </summary>
        public int Id {
            get {
                return id;
            }
        }

    }
}
