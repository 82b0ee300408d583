/*
 * Implements the delivery types as a closed class with two static instances, PICKUP and COURIER.
 * Each instance stores its text and a resource key derived from it, and Parse turns that text back
 * into the shared instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    /// <summary>
    /// Типы доставки.
    /// </summary>
    [EnumClass]
    [DataClass("DeliveryType")]
    public class DeliveryType : LocalizableName<DeliveryType> {
        /// <summary>
        /// Only the two exact strings are accepted. Any other value, null included, throws
        /// ArgumentException.
        /// </summary>
        public static DeliveryType Parse(string value) {
            switch (value) {
                case "PICKUP":
                    return PICKUP;
                case "COURIER":
                    return COURIER;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

		public static readonly DeliveryType PICKUP = new DeliveryType("PICKUP");
		public static readonly DeliveryType COURIER = new DeliveryType("COURIER");

		/// <summary>
		/// Returns a fresh array on each call, so changing it does not alter the set.
		/// </summary>
		public static DeliveryType[] VALUES {
			get {
				return new DeliveryType[] {
					PICKUP,
					COURIER,
				};
			}
		}

		private readonly string __value;
		public string _Value {
			get {
				return __value;
			}
		}

		private DeliveryType(string __value) {
			this.__value = __value;
			// For example, COURIER gets the resource key DELIVERYTYPE_NAME_COURIER.
			this.__nameResId = "DELIVERYTYPE_NAME_" + __value;
		}

		private readonly string __nameResId;
		public override string NameResId {
			get {
				return __nameResId;
			}
		}
    }
}
