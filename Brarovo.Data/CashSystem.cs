/*
 * Defines a closed set of cash systems as static instances. Each carries a string code, a resource
 * key derived from that code and a separate display name. Parse turns a stored code back into the
 * matching shared instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Vocab.Brarovo.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Cash system
	/// </summary>
	[DataClass(VocabTypes.CashSystem), EnumClass]
	public class CashSystem : LocalizableName<CashSystem>
	{
		public string _Value { get { return __value; } }
		private readonly String __value;
		/// <summary>
		/// Inaccessible constructor for CashSystem, should not be called by regular code
		/// </summary>
		private CashSystem(String __value, String name) {
			this.__value = __value;
			__nameResId = "CASHSYSTEM_NAME_" + __value;
			// The display name is stored as passed and is independent of the resource key, so it
			// can differ from the code.
			this.name = name;
		}

		private readonly String __nameResId;
		public override String NameResId { get { return __nameResId; } }
		private readonly String name;
		public String Name { get { return name; } }

		public static readonly CashSystem IIKORMS = new CashSystem("IIKORMS", "braratro RMS");
		public static readonly CashSystem RKEEPER = new CashSystem("RKEEPER", "R-Keeper");
		public static CashSystem Parse(String value) {
			switch (value) {
			case "IIKORMS":
				return IIKORMS;
			case "RKEEPER":
				return RKEEPER;
			default:
				throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on every call, so a caller that changes it leaves later results
		/// unchanged.
		/// </summary>
		public static CashSystem[] VALUES {
			get {
				return new CashSystem[] {
					IIKORMS,
					RKEEPER
				};
			}
		}
	}
}
