/*
 * Enumerates the requirements a report can declare as shared instances, each with a string code
 * and a localization key; Parse returns the stored instance for a code, and VALUES lists all
 * three. FrontReport stores a single value of this type.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("ReportRequirements")]

    [EnumClass]
    public partial class
    ReportRequirements : LocalizableName<ReportRequirements>
    {

        private readonly string __value;
        private readonly string __nameResId;

        private ReportRequirements(string __value) {
            this.__value = __value;
            // For example REQUIRES_ORDERS gives REPORTREQUIREMENTS_NAME_REQUIRES_ORDERS.
            this.__nameResId = "REPORTREQUIREMENTS_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static ReportRequirements Parse(string value) {
            // Exact, case-sensitive whole-string match; "requires_server" or null reach the
            // default branch and throw ArgumentException.
            switch(value) {
              case "REQUIRES_SERVER": return REQUIRES_SERVER;
              case "REQUIRES_ORDERS": return REQUIRES_ORDERS;
              case "REQUIRES_EVENTS": return REQUIRES_EVENTS;
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every read, in declaration order; keep it and the Parse cases in
        /// step when adding a requirement.
        /// </summary>
        public static ReportRequirements[] VALUES { get {
            return new ReportRequirements[] { REQUIRES_SERVER, REQUIRES_ORDERS, REQUIRES_EVENTS };
        } }

        /// <summary>Constant.</summary>
        public static readonly ReportRequirements REQUIRES_SERVER = new ReportRequirements("REQUIRES_SERVER");

        /// <summary>Constant.</summary>
        public static readonly ReportRequirements REQUIRES_ORDERS = new ReportRequirements("REQUIRES_ORDERS");

        /// <summary>Constant.</summary>
        public static readonly ReportRequirements REQUIRES_EVENTS = new ReportRequirements("REQUIRES_EVENTS");

        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
