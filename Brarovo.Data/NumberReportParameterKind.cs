/*
 * Enumerates the number kinds a numeric report parameter can take as shared instances, each
 * holding its string code and a localization key; Parse maps a code to the stored instance, and
 * VALUES lists all three.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("NumberReportParameterKind")]

    [EnumClass]
    public partial class
    NumberReportParameterKind : LocalizableName<NumberReportParameterKind>
    {

        private readonly string __value;
        private readonly string __nameResId;

        private NumberReportParameterKind(string __value) {
            this.__value = __value;
            // For example MONEY gives the key NUMBERREPORTPARAMETERKIND_NAME_MONEY.
            this.__nameResId = "NUMBERREPORTPARAMETERKIND_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static NumberReportParameterKind Parse(string value) {
            // Exact, case-sensitive comparison of the whole code; "integer" or null fall through
            // to the exception.
            switch(value) {
              case "INTEGER": return INTEGER;
              case "AMOUNT": return AMOUNT;
              case "MONEY": return MONEY;
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a newly built array each time, so callers can modify it; add any new kind here
        /// and in Parse together.
        /// </summary>
        public static NumberReportParameterKind[] VALUES { get {
            return new NumberReportParameterKind[] { INTEGER, AMOUNT, MONEY };
        } }

        /// <summary>Constant.</summary>
        public static readonly NumberReportParameterKind INTEGER = new NumberReportParameterKind("INTEGER");

        /// <summary>Constant.</summary>
        public static readonly NumberReportParameterKind AMOUNT = new NumberReportParameterKind("AMOUNT");

        /// <summary>Constant.</summary>
        public static readonly NumberReportParameterKind MONEY = new NumberReportParameterKind("MONEY");

        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
