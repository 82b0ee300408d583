/*
 * Two-value string-backed enumeration of alcohol types; Parse accepts only the exact strings
 * STRONG and BEER and throws on anything else.
 */
using System;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AlcoholType")]
	[Brarovo.Framework.Data.EnumClassAttribute()]
	public partial class AlcoholType : LocalizableName<AlcoholType> {
		public static AlcoholType Parse(string value) {
			switch (value) {
				case "STRONG": return STRONG;
				case "BEER": return BEER;
				default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		public static AlcoholType[] VALUES => new[] {
			STRONG, BEER
		};
		
		private readonly string __value;
		public string _Value => __value;
		
		public static readonly AlcoholType STRONG = new AlcoholType("STRONG");
		public static readonly AlcoholType BEER = new AlcoholType("BEER");
		
		private readonly string __nameResId;
		public override string NameResId => __nameResId;
		
		/// <summary>
		/// For example BEER gets the resource id ALCOHOLTYPE_NAME_BEER.
		/// </summary>
		private AlcoholType(string __value) {
			this.__value = __value;
			__nameResId = "ALCOHOLTYPE_NAME_" + __value;
		}
	}
}
