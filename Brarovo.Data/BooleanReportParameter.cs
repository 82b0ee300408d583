/*
 * Describes a yes/no report parameter, adding only a default value to the name and label kept by
 * ReportParameter; the default is false until DefaultValue is set.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("BooleanReportParameter")]
    public partial class BooleanReportParameter : ReportParameter {

        [HasDefaultValue]
        private bool defaultValue;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public BooleanReportParameter() { /* for RPC */ }

        public BooleanReportParameter(string name, string label) : base(name, label) {
        }

        public bool DefaultValue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
    }
}
