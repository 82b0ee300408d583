/*
 * Describes a numeric report parameter: a NumberReportParameterKind for the kind of number, plus
 * an optional default, minimum and maximum, each a nullable decimal where null means no value is
 * set.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("NumberReportParameter")]
    public partial class NumberReportParameter : ReportParameter {

        private NumberReportParameterKind parameterKind;

        [HasDefaultValue]
        private decimal? defaultValue;

        [HasDefaultValue]
        private decimal? minValue;

        private decimal? maxValue;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public NumberReportParameter() { /* for RPC */ }

        /// <summary>
        /// Only the kind and maximum are taken here, so DefaultValue and MinValue stay null until
        /// assigned; the class itself never compares the minimum, maximum and default, so any
        /// ordering rule belongs to the code that uses them.
        /// </summary>
        public NumberReportParameter(string name, string label, NumberReportParameterKind parameterKind, decimal? maxValue)
            : base(name, label) {

            this.parameterKind = parameterKind;
            this.maxValue = maxValue;
        }

        public NumberReportParameterKind ParameterKind {
            get { return parameterKind; }
            set { parameterKind = value; }
        }

        public decimal? DefaultValue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public decimal? MinValue {
            get { return minValue; }
            set { minValue = value; }
        }

        public decimal? MaxValue {
            get { return maxValue; }
            set { maxValue = value; }
        }
    }
}
