/*
 * String-backed enumeration of accounting methods with exactly two instances, each holding its
 * wire value and a localization resource id derived from that value.
 */
using System;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AccountingMethod")]
	[Brarovo.Framework.Data.EnumClassAttribute()]
	public partial class AccountingMethod : LocalizableName<AccountingMethod> {
		/// <summary>
		/// Matching is exact and case-sensitive; any other string, null included, throws
		/// ArgumentException.
		/// </summary>
		public static AccountingMethod Parse(string value) {
			switch (value) {
				case "SLIDING_AVERAGE": return SLIDING_AVERAGE;
				case "FIFO": return FIFO;
				default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Builds a fresh array on every read, so a caller can change it without affecting other
		/// callers.
		/// </summary>
		public static AccountingMethod[] VALUES => new[] {
			SLIDING_AVERAGE, FIFO
		};
		
		private readonly string __value;
		public string _Value => __value;
		
		public static readonly AccountingMethod SLIDING_AVERAGE = new AccountingMethod("SLIDING_AVERAGE");
		public static readonly AccountingMethod FIFO = new AccountingMethod("FIFO");
		
		private readonly string __nameResId;
		public override string NameResId => __nameResId;
		
		/// <summary>
		/// Private, so the two static fields stay the only instances; the resource id is the prefix
		/// plus the value, e.g. FIFO gives ACCOUNTINGMETHOD_NAME_FIFO.
		/// </summary>
		private AccountingMethod(string __value) {
			this.__value = __value;
			__nameResId = "ACCOUNTINGMETHOD_NAME_" + __value;
		}
	}
}
