/*
 * Three-value option type, NEVER, AT_DELIVERY_BILL and AT_DELIVERY_SERVICE_PRINT, each a single
 * static instance holding its string value and derived resource id. The private constructor means
 * these three are the only instances this class creates.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryStickerPrintTimeOption")]
	[EnumClass]
	public class DeliveryStickerPrintTimeOption : LocalizableName<DeliveryStickerPrintTimeOption> {
		public static readonly DeliveryStickerPrintTimeOption NEVER = new DeliveryStickerPrintTimeOption("NEVER");
		public static readonly DeliveryStickerPrintTimeOption AT_DELIVERY_BILL = new DeliveryStickerPrintTimeOption("AT_DELIVERY_BILL");
		/// <summary>
		/// The value string AT_DELIVERY_SERVICE_PRINT is also used by
		/// DeliveryServicePrintTimeOption, but the two types' instances are distinct objects.
		/// </summary>
		public static readonly DeliveryStickerPrintTimeOption AT_DELIVERY_SERVICE_PRINT = new DeliveryStickerPrintTimeOption("AT_DELIVERY_SERVICE_PRINT");

		private readonly string __value;
		private readonly string __nameResId;
		private DeliveryStickerPrintTimeOption(string __value) {
			this.__value = __value;
			__nameResId = "DELIVERYSTICKERPRINTTIMEOPTION_NAME_" + __value;
		}

		/// <summary>
		/// Unrecognized input, null included, throws ArgumentException.
		/// </summary>
		public static DeliveryStickerPrintTimeOption Parse(string value) {
			switch (value) {
				case "NEVER":
					return NEVER;
				case "AT_DELIVERY_BILL":
					return AT_DELIVERY_BILL;
				case "AT_DELIVERY_SERVICE_PRINT":
					return AT_DELIVERY_SERVICE_PRINT;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DeliveryStickerPrintTimeOption[] VALUES {
			get {
				// A new array per call, in declaration order.
				return new[] { NEVER, AT_DELIVERY_BILL, AT_DELIVERY_SERVICE_PRINT };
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
