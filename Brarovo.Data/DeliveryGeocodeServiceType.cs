/*
 * Defines the geocoding service choices as a class with four shared static instances, used in
 * place of a C# enum so that each choice can carry its own resource key through the
 * LocalizableName base. Parse maps an exact constant name back to its shared instance, VALUES
 * returns every instance in declaration order, and _Value returns the name that Parse matches.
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
    /// Сервис для геокодирования
    /// </summary>

    [DataClass("DeliveryGeocodeServiceType")]
    [EnumClass()]
    public class DeliveryGeocodeServiceType : LocalizableName<DeliveryGeocodeServiceType> {
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Yandex
        /// </summary>

        public static readonly DeliveryGeocodeServiceType YANDEX = new DeliveryGeocodeServiceType("YANDEX");

        /// <summary>
        /// The constructor is private, so code outside this class cannot make new instances. The
        /// resource key is the fixed prefix plus the name, for example
        /// "DELIVERYGEOCODESERVICETYPE_NAME_GOOGLE".
        /// </summary>
        private DeliveryGeocodeServiceType(string __value) {
            this.__value = __value;
            this.__nameResId = "DELIVERYGEOCODESERVICETYPE_NAME_" + __value;
        }

        /// <summary>
        /// Google
        /// </summary>

        public static readonly DeliveryGeocodeServiceType GOOGLE = new DeliveryGeocodeServiceType("GOOGLE");
        /// <summary>
        /// OpenStreetMap
        /// </summary>

        public static readonly DeliveryGeocodeServiceType OPENSTREETMAP = new DeliveryGeocodeServiceType("OPENSTREETMAP");
        /// <summary>
        /// 2ГИС
        /// </summary>

        public static readonly DeliveryGeocodeServiceType TWOGIS = new DeliveryGeocodeServiceType("TWOGIS");

        public static DeliveryGeocodeServiceType Parse(string value) {
            // Matching is exact and case-sensitive, so "google" or a padded string falls to the
            // default branch. A null value matches no case and throws there too, with nothing
            // after the colon.
            switch(value) {
                case "YANDEX": return YANDEX;
                case "GOOGLE": return GOOGLE;
                case "OPENSTREETMAP": return OPENSTREETMAP;
                case "TWOGIS": return TWOGIS;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliveryGeocodeServiceType[] VALUES {
            get {
                // A new array is built on every read, so a caller that changes it does not affect
                // later callers.
                return new DeliveryGeocodeServiceType[]{
                    YANDEX,
                    GOOGLE,
                    OPENSTREETMAP,
                    TWOGIS};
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

    }
}
