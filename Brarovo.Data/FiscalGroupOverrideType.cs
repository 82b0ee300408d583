/*
 * Three fiscal group override modes, each a static instance carrying its string value, a resource
 * id and two flags fixed at construction. Parse and VALUES give access by string and as a list,
 * and the flag properties are read-only. Among the shown instances,
 * NeedSplitOrderBetweenCashRegisters is true only where MultiCashRegisterConfiguration is also
 * true.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("FiscalGroupOverrideType")]
	[EnumClass]
	public class FiscalGroupOverrideType : LocalizableName<FiscalGroupOverrideType> {
		/// <summary>
		/// UNSPECIFIED sets both flags false; ORDER_TYPE sets only the first; COOKING_PLACE_TYPE
		/// sets both.
		/// </summary>
		public static readonly FiscalGroupOverrideType UNSPECIFIED = new FiscalGroupOverrideType(
			"UNSPECIFIED", false, false
		);
		public static readonly FiscalGroupOverrideType ORDER_TYPE = new FiscalGroupOverrideType(
			"ORDER_TYPE", true, false
		);
		public static readonly FiscalGroupOverrideType COOKING_PLACE_TYPE = new FiscalGroupOverrideType(
			"COOKING_PLACE_TYPE", true, true
		);

		private readonly bool multiCashRegisterConfiguration;
		private readonly bool needSplitOrderBetweenCashRegisters;

		private readonly string __value;
		private readonly string __nameResId;
		/// <summary>
		/// Argument order is value, then the multi-register flag, then the split flag; swapping the
		/// two booleans would silently change what ORDER_TYPE reports.
		/// </summary>
		private FiscalGroupOverrideType(string __value, bool multiCashRegisterConfiguration, bool needSplitOrderBetweenCashRegisters) {
			this.__value = __value;
			__nameResId = "FISCALGROUPOVERRIDETYPE_NAME_" + __value;
			this.multiCashRegisterConfiguration = multiCashRegisterConfiguration;
			this.needSplitOrderBetweenCashRegisters = needSplitOrderBetweenCashRegisters;
		}

		/// <summary>
		/// Exact, case-sensitive match; anything else, including null, throws ArgumentException.
		/// </summary>
		public static FiscalGroupOverrideType Parse(string value) {
			switch (value) {
				case "UNSPECIFIED":
					return UNSPECIFIED;
				case "ORDER_TYPE":
					return ORDER_TYPE;
				case "COOKING_PLACE_TYPE":
					return COOKING_PLACE_TYPE;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static FiscalGroupOverrideType[] VALUES {
			get {
				return new[] { UNSPECIFIED, ORDER_TYPE, COOKING_PLACE_TYPE };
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
		/// true - используется несколько кассовых аппаратов
		/// </summary>
		public bool MultiCashRegisterConfiguration {
			get { return multiCashRegisterConfiguration; }
		}

		/// <summary>
		/// true - заказ разделяется между кассовыми аппаратами
		/// </summary>
		public bool NeedSplitOrderBetweenCashRegisters {
			get { return needSplitOrderBetweenCashRegisters; }
		}
	}
}
