/*
 * Defines a closed set of address display formats as a class with fixed static instances instead
 * of a C# enum. Each instance keeps its raw string code and a resource key built from that code.
 * Parse maps a code back to its shared instance, and VALUES lists all of them.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Vocab.Brarovo.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Представление адреса.
	/// </summary>
	[DataClass(VocabTypes.AddressShowType), EnumClass]
	public class AddressShowType : LocalizableName<AddressShowType>
	{
		public string _Value { get { return __value; } }
		private readonly String __value;
		/// <summary>
		/// Inaccessible constructor for AddressShowType, should not be called by regular code
		/// </summary>
		private AddressShowType(String __value) {
			this.__value = __value;
			// The key is the fixed prefix plus the code, so "CITY" gives
			// "ADDRESSSHOWTYPE_NAME_CITY".
			__nameResId = "ADDRESSSHOWTYPE_NAME_" + __value;
		}

		private readonly String __nameResId;
		public override String NameResId { get { return __nameResId; } }

		public static readonly AddressShowType CITY = new AddressShowType("CITY");
		public static readonly AddressShowType INTERNATIONAL = new AddressShowType("INTERNATIONAL");
		public static readonly AddressShowType NOPOSTCODE = new AddressShowType("NOPOSTCODE");
		public static readonly AddressShowType LEGACY = new AddressShowType("LEGACY");
		/// <summary>
		/// Matching is exact and case-sensitive. A null or unknown code falls to default and throws
		/// ArgumentException.
		/// </summary>
		public static AddressShowType Parse(String value) {
			switch (value) {
			case "CITY":
				return CITY;
			case "INTERNATIONAL":
				return INTERNATIONAL;
			case "NOPOSTCODE":
				return NOPOSTCODE;
			case "LEGACY":
				return LEGACY;
			default:
				throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static AddressShowType[] VALUES {
			get {
				return new AddressShowType[] {
					CITY,
					INTERNATIONAL,
					NOPOSTCODE,
					LEGACY
				};
			}
		}
	}
}
