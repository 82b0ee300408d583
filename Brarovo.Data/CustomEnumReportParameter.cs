/*
 * Describes a report parameter whose choices are a list of CustomEnumReportParameterValue entries.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("CustomEnumReportParameter")]
    public partial class CustomEnumReportParameter : ReportParameter {

        private System.Collections.Generic.List<CustomEnumReportParameterValue> values;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CustomEnumReportParameter() { /* for RPC */ }

        public CustomEnumReportParameter(string name, string label) : base(name, label) {
        }

        /// <summary>
        /// Neither constructor creates the list, so Values stays null until one is assigned; the
        /// getter returns the stored list itself, so edits to it change this parameter.
        /// </summary>
        public System.Collections.Generic.List<CustomEnumReportParameterValue> Values {
            get { return values; }
            set { values = value; }
        }
    }
}
