/*
 * Defines the kinds of corporate structure nodes as eleven static instances of a class rather than
 * a C# enum. The private constructor keeps construction inside the class. Each instance stores its
 * code and a resource key derived from that code, and Parse and VALUES give lookup by code and the
 * full list.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Vocab.Brarovo.Data;

namespace Brarovo.Data {
	[DataClass(VocabTypes.CorporatedEntityType), EnumClass]
	public class CorporatedEntityType : LocalizableName<CorporatedEntityType>
	{
		public string _Value { get { return __value; } }
		private readonly String __value;
		/// <summary>
		/// Inaccessible constructor for CorporatedEntityType, should not be called by regular code
		/// </summary>
		private CorporatedEntityType(String __value) {
			this.__value = __value;
			// For example, "SALEPOINT" yields "CORPORATEDENTITYTYPE_NAME_SALEPOINT", so renaming a
			// code also changes which resource entry is used.
			__nameResId = "CORPORATEDENTITYTYPE_NAME_" + __value;
		}

		private readonly String __nameResId;
		public override String NameResId { get { return __nameResId; } }

		public static readonly CorporatedEntityType CORPORATION = new CorporatedEntityType("CORPORATION");
		public static readonly CorporatedEntityType JURPERSON = new CorporatedEntityType("JURPERSON");
		public static readonly CorporatedEntityType ORGDEVELOPMENT = new CorporatedEntityType("ORGDEVELOPMENT");
		public static readonly CorporatedEntityType DEPARTMENT = new CorporatedEntityType("DEPARTMENT");
		public static readonly CorporatedEntityType MANUFACTURE = new CorporatedEntityType("MANUFACTURE");
		public static readonly CorporatedEntityType CENTRALSTORE = new CorporatedEntityType("CENTRALSTORE");
		public static readonly CorporatedEntityType CENTRALOFFICE = new CorporatedEntityType("CENTRALOFFICE");
		public static readonly CorporatedEntityType SALEPOINT = new CorporatedEntityType("SALEPOINT");
		public static readonly CorporatedEntityType STORE = new CorporatedEntityType("STORE");
		public static readonly CorporatedEntityType GROUP = new CorporatedEntityType("GROUP");
		public static readonly CorporatedEntityType RESTAURANTSECTION = new CorporatedEntityType("RESTAURANTSECTION");
		/// <summary>
		/// Matches the stored code exactly and with case sensitivity. Each case returns the static
		/// field, so repeated calls give the same object and reference comparison works on the
		/// results. A null or unlisted code throws ArgumentException.
		/// </summary>
		public static CorporatedEntityType Parse(String value) {
			switch (value) {
			case "CORPORATION":
				return CORPORATION;
			case "JURPERSON":
				return JURPERSON;
			case "ORGDEVELOPMENT":
				return ORGDEVELOPMENT;
			case "DEPARTMENT":
				return DEPARTMENT;
			case "MANUFACTURE":
				return MANUFACTURE;
			case "CENTRALSTORE":
				return CENTRALSTORE;
			case "CENTRALOFFICE":
				return CENTRALOFFICE;
			case "SALEPOINT":
				return SALEPOINT;
			case "STORE":
				return STORE;
			case "GROUP":
				return GROUP;
			case "RESTAURANTSECTION":
				return RESTAURANTSECTION;
			default:
				throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Creates a fresh array on each access, in declaration order. A constant added above must
		/// also be added here and in Parse, or it will be missing from one of them.
		/// </summary>
		public static CorporatedEntityType[] VALUES {
			get {
				return new CorporatedEntityType[] {
					CORPORATION,
					JURPERSON,
					ORGDEVELOPMENT,
					DEPARTMENT,
					MANUFACTURE,
					CENTRALSTORE,
					CENTRALOFFICE,
					SALEPOINT,
					STORE,
					GROUP,
					RESTAURANTSECTION
				};
			}
		}
	}
}
