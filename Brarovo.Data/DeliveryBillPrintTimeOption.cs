using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Данные о времени печати доставочного чека
	/// </summary>
	[DataClass("DeliveryBillPrintTimeOption")]
	[EnumClass]
	public class DeliveryBillPrintTimeOption : LocalizableName<DeliveryBillPrintTimeOption> {
		/// <summary>
		/// Доставочный чек печатается при проведении заказа
		/// </summary>
		public static readonly DeliveryBillPrintTimeOption AT_ORDER_PAYMENT = new DeliveryBillPrintTimeOption("AT_ORDER_PAYMENT");
		/// <summary>
		/// Доставочный чек печатается при отправке доставки
		/// </summary>
		public static readonly DeliveryBillPrintTimeOption AT_DELIVERY_SEND = new DeliveryBillPrintTimeOption("AT_DELIVERY_SEND");
		/// <summary>
		/// Доставочный чек печатается при отправке на ПСО(кухня), когда все позиции заказа приготовлены
		/// </summary>
		public static readonly DeliveryBillPrintTimeOption AT_COOKING_COMPLETED = new DeliveryBillPrintTimeOption("AT_COOKING_COMPLETED");
		/// <summary>
		/// Доставочный чек печатается при отправке на ПСО(кухня), когда хотя бы одна из позиций заказа на ПСО(кухня) пометилась как приготавливающаяся
		/// </summary>
		public static readonly DeliveryBillPrintTimeOption AT_COOKING_STARTED = new DeliveryBillPrintTimeOption("AT_COOKING_STARTED");
		/// <summary>
		/// Доставочный чек печатается вручную
		/// </summary>
		public static readonly DeliveryBillPrintTimeOption MANUALLY = new DeliveryBillPrintTimeOption("MANUALLY");

		/// <summary>
		/// Every instance is one of the static fields below, because the constructor is private, so
		/// instances can be compared by reference.
		/// </summary>
		private readonly string __value;
		private readonly string __nameResId;
		private DeliveryBillPrintTimeOption(string __value) {
			this.__value = __value;
			// The resource key is the prefix plus the code, for example
			// "DELIVERYBILLPRINTTIMEOPTION_NAME_MANUALLY".
			__nameResId = "DELIVERYBILLPRINTTIMEOPTION_NAME_" + __value;
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Any other string, including null, throws
		/// ArgumentException.
		/// </summary>
		public static DeliveryBillPrintTimeOption Parse(string value) {
			switch (value) {
				case "AT_ORDER_PAYMENT":
					return AT_ORDER_PAYMENT;
				case "AT_DELIVERY_SEND":
					return AT_DELIVERY_SEND;
				case "AT_COOKING_COMPLETED":
					return AT_COOKING_COMPLETED;
				case "AT_COOKING_STARTED":
					return AT_COOKING_STARTED;
				case "MANUALLY":
					return MANUALLY;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on each call, so a caller that changes it does not affect other
		/// callers. The order follows the field declarations.
		/// </summary>
		public static DeliveryBillPrintTimeOption[] VALUES {
			get {
				return new[] { AT_ORDER_PAYMENT, AT_DELIVERY_SEND, AT_COOKING_COMPLETED, AT_COOKING_STARTED, MANUALLY };
			}
		}

		/// <summary>
		/// The code string that Parse accepts back, for example "AT_COOKING_STARTED".
		/// </summary>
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
