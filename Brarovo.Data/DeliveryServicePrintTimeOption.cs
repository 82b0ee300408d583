/*
 * Two-value option type with static instances AUTOMATICALLY and AT_DELIVERY_SERVICE_PRINT; Parse
 * turns a stored string into one of them and VALUES lists both in declaration order.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryServicePrintTimeOption")]
	[EnumClass]
	public class DeliveryServicePrintTimeOption : LocalizableName<DeliveryServicePrintTimeOption> {
		public static readonly DeliveryServicePrintTimeOption AUTOMATICALLY = new DeliveryServicePrintTimeOption("AUTOMATICALLY");
		public static readonly DeliveryServicePrintTimeOption AT_DELIVERY_SERVICE_PRINT = new DeliveryServicePrintTimeOption("AT_DELIVERY_SERVICE_PRINT");

		private readonly string __value;
		private readonly string __nameResId;
		private DeliveryServicePrintTimeOption(string __value) {
			this.__value = __value;
			// AUTOMATICALLY yields the resource id
			// DELIVERYSERVICEPRINTTIMEOPTION_NAME_AUTOMATICALLY.
			__nameResId = "DELIVERYSERVICEPRINTTIMEOPTION_NAME_" + __value;
		}

		public static DeliveryServicePrintTimeOption Parse(string value) {
			// Comparison is exact and case-sensitive, so "automatically" is rejected; unknown
			// strings and null throw ArgumentException with the value appended to the message.
			switch (value) {
				case "AUTOMATICALLY":
					return AUTOMATICALLY;
				case "AT_DELIVERY_SERVICE_PRINT":
					return AT_DELIVERY_SERVICE_PRINT;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DeliveryServicePrintTimeOption[] VALUES {
			get {
				// Each call allocates a new array.
				return new[] { AUTOMATICALLY, AT_DELIVERY_SERVICE_PRINT };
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
