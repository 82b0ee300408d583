/*
 * Lists regional feature switches as fixed constants. Each has a serialized name, a hand-assigned
 * integer index and a flag that says whether the feature counts as enabled when its module is
 * missing. Unlike the locale and status types here, it does not derive from LocalizableName and
 * has no resource key; ToString returns the serialized name instead. Parse turns that name back
 * into its constant, and VALUES lists all thirty in declaration order.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// All constants sit in one comma-separated field declaration that ends at a lone semicolon. A
	/// new constant goes before that semicolon, with a comma after the entry above it.
	/// </summary>
	[DataClass(nameof(RegionalFeatureId))]
	[EnumClass]
	public class RegionalFeatureId
	{
		/// <summary> MERCURY </summary>
		public static readonly RegionalFeatureId
			MERCURY = new RegionalFeatureId("MERCURY", 0, true),
			
		/// <summary> ALCOHOL_DECLARATION </summary>
			ALCOHOL_DECLARATION = new RegionalFeatureId("ALCOHOL_DECLARATION", 1, true),
			
		/// <summary> EGAIS </summary>
			EGAIS = new RegionalFeatureId("EGAIS", 2, true),
			
		/// <summary> TAXATION </summary>
			TAXATION = new RegionalFeatureId("TAXATION", 3, true),
			
		/// <summary> KLADR </summary>
			KLADR = new RegionalFeatureId("KLADR", 4, true),
			
		/// <summary>
		/// Include features required to meet the GDPR (EU General Data Protection Regulation)
		/// https://gdpr.eu/
		/// </summary>
		ENFORCE_GDPR = new RegionalFeatureId("ENFORCE_GDPR", 5, false),

		/// <summary> ENFORCE_BELARUS_FISCALIZATION </summary>
		ENFORCE_BELARUS_FISCALIZATION = new RegionalFeatureId("ENFORCE_BELARUS_FISCALIZATION", 6, false),
			
		/// <summary> ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE </summary>
		ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE = new RegionalFeatureId("ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE", 7, false),
			
		/// <summary>
		/// Product item category (tag 1212). 
		/// </summary>
		ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY = new RegionalFeatureId("ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY", 8, true),

		/// <summary> reserved for implementing mapping for Country enum </summary>
		RESERVED_FOR_COUNTRY_MAPPING = new RegionalFeatureId("RESERVED_FOR_COUNTRY_MAPPING", 9, false),
			
		/// <summary>
		/// Payment method type (предмет расчёта) (tag 1212). 
		/// </summary>
		ENFORCE_FZ54_PAYMENT_METHOD = new RegionalFeatureId("ENFORCE_FZ54_PAYMENT_METHOD", 10, true),
			
		/// <summary>
		/// Отраслевой тег (1261) для ФФД 1.2. Код внешней экономической деятельности товара (tag 1562)
		/// </summary>
		ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE = new RegionalFeatureId("ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE", 11, true),
			
		ZERO_CHEQUE_FISCALIZATION = new RegionalFeatureId("ZERO_CHEQUE_FISCALIZATION", 12, false),
			
		/// <summary>
		/// Системы адресации. Несколько независимых типов адресов для УАЭ
		/// </summary>
		UAE_ADDRESSING_SYSTEM = new RegionalFeatureId("UAE_ADDRESSING_SYSTEM", 13, false),
			
		GDPR_CONSENT_REQUIRED = new RegionalFeatureId("GDPR_CONSENT_REQUIRED", 14, false),
			
		GDPR_CONSENT_BY_DEFAULT = new RegionalFeatureId("GDPR_CONSENT_BY_DEFAULT", 15, false),
			
		/// <summary>
		/// RMS-60254 На всех кассах терминалах РФ должна быть запрещена функциональность возврата чеков
		/// </summary>
		CASH_REGISTER_STORNING_IS_DISALLOWED = new RegionalFeatureId("CASH_REGISTER_STORNING_IS_DISALLOWED", 16, false),
			
		/// <summary>
		/// RMS-61127 Сделать доработки под требования касс по Узбекистану
		/// </summary>
		UZ_CASH_REGISTER_REQUIREMENTS = new RegionalFeatureId("UZ_CASH_REGISTER_REQUIREMENTS", 17, false),

		/// <summary>
		/// RMS-61950 E-INVOICE (fattura elettronica) in RMS
		/// </summary>
		IT_EINVOICE = new RegionalFeatureId("IT_EINVOICE", 19, false),
		
		DISABLE_PRINTED_BILL = new RegionalFeatureId("DISABLE_PRINTED_BILL", 20, false),
		
		LIMIT_USER_SETTINGS_ACCESS = new RegionalFeatureId("LIMIT_USER_SETTINGS_ACCESS", 21, false),
        
        FORBID_BUYING_FROM_CASHDESK = new RegionalFeatureId("FORBID_BUYING_FROM_CASHDESK", 22, false),
        
        DELETE_ORDERS_USING_ZERO_PAYMENT = new RegionalFeatureId(nameof(DELETE_ORDERS_USING_ZERO_PAYMENT), 23, false),

        ENFORCE_FRANCE_FISCALIZATION = new RegionalFeatureId("ENFORCE_FRANCE_FISCALIZATION", 24, false),
		
		/// <summary>
		/// RMS-65438 Новый регион Украина: стартовая фискализация
		/// </summary>
		ENFORCE_UKRAINE_FISCALIZATION = new RegionalFeatureId("ENFORCE_UKRAINE_FISCALIZATION", 25, false),

		/// <summary>
		/// RMS-23887 Фичтумблер 'Разрешить делить счета гостей' для РФ
		/// </summary>
		SPLIT_BILL_BETWEEN_GUESTS = new RegionalFeatureId("SPLIT_BILL_BETWEEN_GUESTS", 26, false),
		
		PREPAID_ORDERS_RETURN_SPECIFICS = new RegionalFeatureId("PREPAID_ORDERS_RETURN_SPECIFICS", 27, false),
		
		USE_CALCULATED_PREPAY_TAX_CATEGORY = new RegionalFeatureId("USE_CALCULATED_PREPAY_TAX_CATEGORY", 28, false),
		
		USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION = new RegionalFeatureId("USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION", 29, false),
		
		CAN_FISCALIZE_AS_DISCOUNT = new RegionalFeatureId("CAN_FISCALIZE_AS_DISCOUNT", 30, false)
		
		;

		/// <summary>
		/// Case labels must equal the constructor strings. DELETE_ORDERS_USING_ZERO_PAYMENT takes
		/// its string from nameof, which gives the same text as the field name, so it matches its
		/// label too. Index numbers are not accepted, so "3" throws rather than returning TAXATION.
		/// </summary>
		public static RegionalFeatureId Parse(string value) {
			switch (value) {
				case "MERCURY": return MERCURY;
				case "ALCOHOL_DECLARATION": return ALCOHOL_DECLARATION;
				case "EGAIS": return EGAIS;
				case "TAXATION": return TAXATION;
				case "KLADR": return KLADR;
				case "ENFORCE_GDPR": return ENFORCE_GDPR;
				case "ENFORCE_BELARUS_FISCALIZATION": return ENFORCE_BELARUS_FISCALIZATION;
				case "ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE": return ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE;
				case "ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY": return ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY;
				case "RESERVED_FOR_COUNTRY_MAPPING": return RESERVED_FOR_COUNTRY_MAPPING;
				case "ENFORCE_FZ54_PAYMENT_METHOD": return ENFORCE_FZ54_PAYMENT_METHOD;
				case "ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE": return ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE;
				case "ZERO_CHEQUE_FISCALIZATION": return ZERO_CHEQUE_FISCALIZATION;
				case "UAE_ADDRESSING_SYSTEM": return UAE_ADDRESSING_SYSTEM;
				case "GDPR_CONSENT_REQUIRED": return GDPR_CONSENT_REQUIRED;
				case "GDPR_CONSENT_BY_DEFAULT": return GDPR_CONSENT_BY_DEFAULT;
				case "CASH_REGISTER_STORNING_IS_DISALLOWED": return CASH_REGISTER_STORNING_IS_DISALLOWED;
				case "UZ_CASH_REGISTER_REQUIREMENTS": return UZ_CASH_REGISTER_REQUIREMENTS;
				case "IT_EINVOICE": return IT_EINVOICE;
				case "DISABLE_PRINTED_BILL": return DISABLE_PRINTED_BILL;
				case "LIMIT_USER_SETTINGS_ACCESS": return LIMIT_USER_SETTINGS_ACCESS;
				case "FORBID_BUYING_FROM_CASHDESK": return FORBID_BUYING_FROM_CASHDESK;
				case "DELETE_ORDERS_USING_ZERO_PAYMENT": return DELETE_ORDERS_USING_ZERO_PAYMENT;
				case "ENFORCE_FRANCE_FISCALIZATION": return ENFORCE_FRANCE_FISCALIZATION;
				case "ENFORCE_UKRAINE_FISCALIZATION": return ENFORCE_UKRAINE_FISCALIZATION;
				case "SPLIT_BILL_BETWEEN_GUESTS": return SPLIT_BILL_BETWEEN_GUESTS;
				case "PREPAID_ORDERS_RETURN_SPECIFICS" : return PREPAID_ORDERS_RETURN_SPECIFICS;
				case "USE_CALCULATED_PREPAY_TAX_CATEGORY" : return USE_CALCULATED_PREPAY_TAX_CATEGORY;
				case "USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION" : return USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION;
				case "CAN_FISCALIZE_AS_DISCOUNT" : return CAN_FISCALIZE_AS_DISCOUNT;
				// Unknown or null input ends here; for null the message has nothing after the
				// colon.
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Builds a new array on each read. A constant's position in this array is not its Index:
		/// IT_EINVOICE sits at position 18 but has Index 19, and every later constant is likewise
		/// one above its position, ending with CAN_FISCALIZE_AS_DISCOUNT at position 29 with Index
		/// 30.
		/// </summary>
		public static RegionalFeatureId[] VALUES
		{
		    get { return new RegionalFeatureId[] {MERCURY, ALCOHOL_DECLARATION, EGAIS, TAXATION, KLADR, ENFORCE_GDPR, ENFORCE_BELARUS_FISCALIZATION, ENFORCE_TRANFER_ORDERS_ON_SESSION_CLOSE, ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY, RESERVED_FOR_COUNTRY_MAPPING, ENFORCE_FZ54_PAYMENT_METHOD, ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE, ZERO_CHEQUE_FISCALIZATION, UAE_ADDRESSING_SYSTEM, GDPR_CONSENT_REQUIRED, GDPR_CONSENT_BY_DEFAULT, CASH_REGISTER_STORNING_IS_DISALLOWED, UZ_CASH_REGISTER_REQUIREMENTS, IT_EINVOICE, DISABLE_PRINTED_BILL, LIMIT_USER_SETTINGS_ACCESS, FORBID_BUYING_FROM_CASHDESK, DELETE_ORDERS_USING_ZERO_PAYMENT, ENFORCE_FRANCE_FISCALIZATION, ENFORCE_UKRAINE_FISCALIZATION, SPLIT_BILL_BETWEEN_GUESTS, PREPAID_ORDERS_RETURN_SPECIFICS, USE_CALCULATED_PREPAY_TAX_CATEGORY, USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION, CAN_FISCALIZE_AS_DISCOUNT}; }
		}

		/// <summary>
		/// Read-only property used for serialization.
		/// {Accessors.Exclude}
		/// Use Name property instead.
		/// </summary>
		public string _Value
		{
		    get { return __value; }
		}
		
		/// <summary>
		/// String formatting and concatenation therefore print the serialized name, for example
		/// "EGAIS".
		/// </summary>
		public override string ToString()
		{
		    return __value;
		}
		
		/// <summary>
		/// Set by hand in each initializer rather than from declaration order, and nothing here
		/// checks that two constants do not share a value.
		/// </summary>
		private readonly int index;
		/// <summary>
		/// True for MERCURY, ALCOHOL_DECLARATION, EGAIS, TAXATION, KLADR,
		/// ENFORCE_FZ54_PRODUCT_ITEM_CATEGORY, ENFORCE_FZ54_PAYMENT_METHOD and
		/// ENFORCE_OUTER_ECONOMIC_ACTIVITY_NOMENCLATURE_CODE, and false for the other twenty-two.
		/// </summary>
		private readonly bool enabledWhenModuleIsMissing;

		/// <summary>
		/// Equals the field name for each constant, which the Parse labels and ToString rely on.
		/// </summary>
		private readonly string __value;
		
		/// <summary>
		/// Private, so the thirty static fields are the only instances and reference comparison
		/// identifies a feature.
		/// </summary>
		private RegionalFeatureId(string __value, int index, bool enabledWhenModuleIsMissing) {
		    this.__value = __value;
            this.index = index;
            this.enabledWhenModuleIsMissing = enabledWhenModuleIsMissing;
		}

        /// <summary>
        /// Returns the hand-assigned number; see VALUES for how it differs from array position.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Returns the stored flag only; this class does not decide whether a module is missing.
        /// </summary>
        public bool EnabledWhenModuleIsMissing
        {
            get { return enabledWhenModuleIsMissing; }
        }
	}
}
