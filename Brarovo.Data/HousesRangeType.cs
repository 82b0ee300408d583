/*
 * Lists the four house-range kinds that HousesRange.Type can hold (all, even, odd or specific
 * numbers) as shared static instances of an enum-like class. Each carries a constant name, an Id
 * from 0 to 3 and a resource key. Parse restores an instance from its name, and VALUES returns all
 * four in Id order.
 */
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
namespace Brarovo.Data {
    [DataClass("HousesRangeType")]
    [EnumClass()]
    public class HousesRangeType : LocalizableName<HousesRangeType> {
        private readonly int id;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Все дома
        /// </summary>

        public static readonly HousesRangeType ALL = new HousesRangeType("ALL", 0);

        /// <summary>
        /// The resource key is the prefix plus the name, so EVEN gets "HOUSESRANGETYPE_NAME_EVEN"
        /// along with Id 1.
        /// </summary>
        private HousesRangeType(string __value, int id) {
            this.__value = __value;
            this.__nameResId = "HOUSESRANGETYPE_NAME_" + __value;
            this.id = id;
        }

        /// <summary>
        /// Четные
        /// </summary>

        public static readonly HousesRangeType EVEN = new HousesRangeType("EVEN", 1);
        /// <summary>
        /// Нечетные
        /// </summary>

        public static readonly HousesRangeType ODD = new HousesRangeType("ODD", 2);
        /// <summary>
        /// Конкретные номера
        /// </summary>

        public static readonly HousesRangeType SPECIFIC_NUMBERS = new HousesRangeType("SPECIFIC_NUMBERS", 3);

        public static HousesRangeType Parse(string value) {
            // Accepts only exact, case-sensitive names; "even", "1" or null throws
            // ArgumentException.
            switch(value) {
                case "ALL": return ALL;
                case "EVEN": return EVEN;
                case "ODD": return ODD;
                case "SPECIFIC_NUMBERS": return SPECIFIC_NUMBERS;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static HousesRangeType[] VALUES {
            get {
                // Returns a new array on each call, so callers cannot alter the shared set of
                // instances.
                return new HousesRangeType[]{
                    ALL,
                    EVEN,
                    ODD,
                    SPECIFIC_NUMBERS};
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

        public int Id {
            get {
                return id;
            }
        }

    }
}
