/*
 * Defines the types of company documents as three static instances of a class used in place of an
 * enum. Each instance pairs its string code with a resource key built from that code, and Parse
 * and VALUES map codes to instances and list them.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Vocab.Brarovo.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Тип документа компании в PA.
	/// </summary>
	[DataClass(VocabTypes.PaCompanyDocumentType), EnumClass]
	public class PaCompanyDocumentType : LocalizableName<PaCompanyDocumentType>
	{
		public string _Value { get { return __value; } }
		private readonly String __value;
		/// <summary>
		/// Inaccessible constructor for PaCompanyDocumentType, should not be called by regular code
		/// </summary>
		private PaCompanyDocumentType(String __value) {
			this.__value = __value;
			// For example, "DATA_CONTRACT" gives "PACOMPANYDOCUMENTTYPE_NAME_DATA_CONTRACT".
			__nameResId = "PACOMPANYDOCUMENTTYPE_NAME_" + __value;
		}

		private readonly String __nameResId;
		public override String NameResId { get { return __nameResId; } }

		public static readonly PaCompanyDocumentType DATA_ORDER_PURCHASE = new PaCompanyDocumentType("DATA_ORDER_PURCHASE");
		public static readonly PaCompanyDocumentType DATA_CONTRACT = new PaCompanyDocumentType("DATA_CONTRACT");
		public static readonly PaCompanyDocumentType DATA_CONVENTION = new PaCompanyDocumentType("DATA_CONVENTION");
		/// <summary>
		/// A null value, or any string other than the three codes, throws ArgumentException with
		/// the value appended to the message. This includes a code that differs only in case.
		/// </summary>
		public static PaCompanyDocumentType Parse(String value) {
			switch (value) {
			case "DATA_ORDER_PURCHASE":
				return DATA_ORDER_PURCHASE;
			case "DATA_CONTRACT":
				return DATA_CONTRACT;
			case "DATA_CONVENTION":
				return DATA_CONVENTION;
			default:
				throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Returns a new array on each call, in declaration order.
		/// </summary>
		public static PaCompanyDocumentType[] VALUES {
			get {
				return new PaCompanyDocumentType[] {
					DATA_ORDER_PURCHASE,
					DATA_CONTRACT,
					DATA_CONVENTION
				};
			}
		}
	}
}
