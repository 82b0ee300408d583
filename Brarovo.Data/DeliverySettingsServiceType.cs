/*
 * Lists the three service types that DeliverySettings.ServiceType can hold (courier only,
 * self-service only, or both) as shared static instances of an enum-like class. Each instance
 * carries a constant name, a numeric Id and a resource key. Parse resolves a name to its instance,
 * and VALUES returns all three.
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
    /// Типы обслуживания
    /// </summary>

    [DataClass("DeliverySettingsServiceType")]
    [EnumClass()]
    public class DeliverySettingsServiceType : LocalizableName<DeliverySettingsServiceType> {
        private readonly int id;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Только доставка
        /// </summary>

        public static readonly DeliverySettingsServiceType COURIER_ONLY = new DeliverySettingsServiceType("COURIER_ONLY", 1);

        /// <summary>
        /// Ids run from 1 to 3 in declaration order, so 0 belongs to no instance. The resource key
        /// is the prefix plus the name, for example
        /// "DELIVERYSETTINGSSERVICETYPE_NAME_COURIER_ONLY".
        /// </summary>
        private DeliverySettingsServiceType(string __value, int id) {
            this.__value = __value;
            this.__nameResId = "DELIVERYSETTINGSSERVICETYPE_NAME_" + __value;
            this.id = id;
        }

        /// <summary>
        /// Только самовывоз
        /// </summary>

        public static readonly DeliverySettingsServiceType SELF_SERVICE_ONLY = new DeliverySettingsServiceType("SELF_SERVICE_ONLY", 2);
        /// <summary>
        /// Доставка и самовывоз
        /// </summary>

        public static readonly DeliverySettingsServiceType COURIER_AND_SELF_SERVICE = new DeliverySettingsServiceType("COURIER_AND_SELF_SERVICE", 3);

        public static DeliverySettingsServiceType Parse(string value) {
            // Looks up by name only, exactly and case-sensitively. Passing an Id as text, such as
            // "1", throws ArgumentException, and so does null.
            switch(value) {
                case "COURIER_ONLY": return COURIER_ONLY;
                case "SELF_SERVICE_ONLY": return SELF_SERVICE_ONLY;
                case "COURIER_AND_SELF_SERVICE": return COURIER_AND_SELF_SERVICE;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliverySettingsServiceType[] VALUES {
            get {
                // Builds a new three-element array on each call, in Id order.
                return new DeliverySettingsServiceType[]{
                    COURIER_ONLY,
                    SELF_SERVICE_ONLY,
                    COURIER_AND_SELF_SERVICE};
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
        /// The Id is separate from _Value, so changing one constant's number does not change how
        /// Parse or the resource key find it.
        /// </summary>
        public int Id {
            get {
                return id;
            }
        }

    }
}
