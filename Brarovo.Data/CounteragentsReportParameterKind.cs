/*
 * Enumerates the counteragent kinds a report parameter can target as shared instances, each
 * carrying its string code and a localization key; Parse turns a code back into the same instance,
 * and VALUES lists all three in declaration order.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("CounteragentsReportParameterKind")]

    [EnumClass]
    public partial class
    CounteragentsReportParameterKind : LocalizableName<CounteragentsReportParameterKind>
    {

        private readonly string __value;
        private readonly string __nameResId;

        private CounteragentsReportParameterKind(string __value) {
            this.__value = __value;
            // For example SUPPLIER yields the key COUNTERAGENTSREPORTPARAMETERKIND_NAME_SUPPLIER,
            // which NameResId returns.
            this.__nameResId = "COUNTERAGENTSREPORTPARAMETERKIND_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static CounteragentsReportParameterKind Parse(string value) {
            // Exact, case-sensitive match on the whole code; "Client" or null reach the default
            // branch and throw ArgumentException.
            switch(value) {
              case "EMPLOYEE": return EMPLOYEE;
              case "CLIENT": return CLIENT;
              case "SUPPLIER": return SUPPLIER;
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on each call, so callers may change it freely; extend it together with Parse
        /// when a kind is added.
        /// </summary>
        public static CounteragentsReportParameterKind[] VALUES { get {
            return new CounteragentsReportParameterKind[] { EMPLOYEE, CLIENT, SUPPLIER };
        } }

        /// <summary>Constant.</summary>
        public static readonly CounteragentsReportParameterKind EMPLOYEE = new CounteragentsReportParameterKind("EMPLOYEE");

        /// <summary>Constant.</summary>
        public static readonly CounteragentsReportParameterKind CLIENT = new CounteragentsReportParameterKind("CLIENT");

        /// <summary>Constant.</summary>
        public static readonly CounteragentsReportParameterKind SUPPLIER = new CounteragentsReportParameterKind("SUPPLIER");

        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
