/*
 * Implements a closed set of delivery-order flags as a class with two static instances. Each
 * instance holds its text value and a localization resource key built from that value, and Parse
 * maps the text back to the shared instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    /// <summary>
    /// Признаки заказа доставки.
    /// </summary>
    [EnumClass]
    [DataClass("DeliveryFlag")]
    public class DeliveryFlag : LocalizableName<DeliveryFlag> {
        /// <summary>
        /// Matching is exact and case-sensitive. Any other string, including null, reaches the
        /// default branch and throws ArgumentException.
        /// </summary>
        public static DeliveryFlag Parse(string value) {
            switch (value) {
                case "DELIVERY_ORDER":
                    return DELIVERY_ORDER;
                case "ORDER_WITHOUT_DELIVERY":
                    return ORDER_WITHOUT_DELIVERY;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

		public static readonly DeliveryFlag DELIVERY_ORDER = new DeliveryFlag("DELIVERY_ORDER");
		public static readonly DeliveryFlag ORDER_WITHOUT_DELIVERY = new DeliveryFlag("ORDER_WITHOUT_DELIVERY");

		/// <summary>
		/// Builds a new array on each read, so callers can modify it without affecting the
		/// instances.
		/// </summary>
		public static DeliveryFlag[] VALUES {
			get {
				return new DeliveryFlag[] {
					DELIVERY_ORDER,
					ORDER_WITHOUT_DELIVERY,
				};
			}
		}

		private readonly string __value;
		public string _Value {
			get {
				return __value;
			}
		}

		private DeliveryFlag(string __value) {
			this.__value = __value;
			// For example, DELIVERY_ORDER gets the resource key DELIVERYFLAG_NAME_DELIVERY_ORDER.
			this.__nameResId = "DELIVERYFLAG_NAME_" + __value;
		}

		private readonly string __nameResId;
		public override string NameResId {
			get {
				return __nameResId;
			}
		}
    }
}
