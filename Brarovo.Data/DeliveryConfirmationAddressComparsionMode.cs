/*
 * Closed set of three address comparison modes, each a single static instance holding its string
 * value and a resource id built from that value. Parse maps a stored string back to the matching
 * instance, and VALUES lists all three in declaration order.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Режим сравнения адресов доставки при подтверждении доставки
	/// </summary>
	[DataClass("DeliveryConfirmationAddressComparsionMode")]
	[EnumClass]
	public class DeliveryConfirmationAddressComparsionMode : LocalizableName<DeliveryConfirmationAddressComparsionMode> {
		/// <summary>
		/// Не сравнивать адреса доставки
		/// </summary>
		public static readonly DeliveryConfirmationAddressComparsionMode NO_COMPARSION = new DeliveryConfirmationAddressComparsionMode("NO_COMPARSION");
		/// <summary>
		/// Сравнивать адреса доставки до дома
		/// </summary>
		public static readonly DeliveryConfirmationAddressComparsionMode COMPARE_BUILDING = new DeliveryConfirmationAddressComparsionMode("COMPARE_BUILDING");
		/// <summary>
		/// Сравнивать адреса доставки до номера квартиры
		/// </summary>
		public static readonly DeliveryConfirmationAddressComparsionMode COMPARE_FLAT = new DeliveryConfirmationAddressComparsionMode("COMPARE_FLAT");

		private readonly string __value;
		private readonly string __nameResId;
		/// <summary>
		/// The resource id is the fixed prefix plus the value, so COMPARE_FLAT gets
		/// DELIVERYCONFIRMATIONADDRESSCOMPARSIONMODE_NAME_COMPARE_FLAT.
		/// </summary>
		private DeliveryConfirmationAddressComparsionMode(string __value) {
			this.__value = __value;
			__nameResId = "DELIVERYCONFIRMATIONADDRESSCOMPARSIONMODE_NAME_" + __value;
		}

		public static DeliveryConfirmationAddressComparsionMode Parse(string value) {
			// Matching is exact and case-sensitive; any other string, including null, falls to
			// default and throws ArgumentException.
			switch (value) {
				case "NO_COMPARSION":
					return NO_COMPARSION;
				case "COMPARE_BUILDING":
					return COMPARE_BUILDING;
				case "COMPARE_FLAT":
					return COMPARE_FLAT;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DeliveryConfirmationAddressComparsionMode[] VALUES {
			get {
				// A new array is built on each call, so a caller that changes it does not affect
				// later callers.
				return new[] { NO_COMPARSION, COMPARE_BUILDING, COMPARE_FLAT };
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
