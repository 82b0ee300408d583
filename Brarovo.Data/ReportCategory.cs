/*
 * Enumerates report categories as shared instances of an enum-like class, each pairing a string
 * code with a localization key; Parse maps a code back to its instance, VALUES lists all five in
 * declaration order, and NameResId gives the key to the LocalizableName base.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("ReportCategory")]

    [EnumClass]
    public partial class
    ReportCategory : LocalizableName<ReportCategory>
    {

        private readonly string __value;
        private readonly string __nameResId;

        private ReportCategory(string __value) {
            this.__value = __value;
            // For example DISH_SALE gives REPORTCATEGORY_NAME_DISH_SALE.
            this.__nameResId = "REPORTCATEGORY_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static ReportCategory Parse(string value) {
            // Whole-string, case-sensitive match that returns the stored instance, so
            // Parse(c._Value) is the same object as c.
            switch(value) {
              case "RESCUE": return RESCUE;
              case "DISH_SALE": return DISH_SALE;
              case "SPECIAL": return SPECIAL;
              case "CASH_REGISTER": return CASH_REGISTER;
              case "WELDELIX": return WELDELIX;
              // Unknown codes and null throw ArgumentException, with the given text appended to
              // the message.
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on each call; its order matches the field declarations, and it must list
        /// every constant that Parse accepts.
        /// </summary>
        public static ReportCategory[] VALUES { get {
            return new ReportCategory[] { RESCUE, DISH_SALE, SPECIAL, CASH_REGISTER, WELDELIX };
        } }

        /// <summary>Constant.</summary>
        public static readonly ReportCategory RESCUE = new ReportCategory("RESCUE");

        /// <summary>Constant.</summary>
        public static readonly ReportCategory DISH_SALE = new ReportCategory("DISH_SALE");

        /// <summary>Constant.</summary>
        public static readonly ReportCategory SPECIAL = new ReportCategory("SPECIAL");

        /// <summary>Constant.</summary>
        public static readonly ReportCategory CASH_REGISTER = new ReportCategory("CASH_REGISTER");

        /// <summary>Constant.</summary>
        public static readonly ReportCategory WELDELIX = new ReportCategory("WELDELIX");

        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
