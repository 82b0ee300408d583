using System;

namespace Brarovo.CashServer.Services.Data.Reports {
    /// <summary>
    /// Contains string report parameter properties.
    /// </summary>
    public sealed class StringReportParameter : ReportParameter {
        /// <summary>
        /// String parameter default value.
        /// </summary>
        private readonly String defaultValue;


        /// <summary>
        /// Maximum input length.
        /// </summary>
        private readonly Int32 maxLength;


        /// <summary>
        /// Creates string report parameter.
        /// </summary>
        private StringReportParameter() {}


        /// <summary>
        /// Creates string report parameter.
        /// </summary>
        /// <param name="parameter">String parameter.</param>
        internal StringReportParameter(Brarovo.Data.StringReportParameter parameter) : base(parameter) {
            // A missing default is stored as an empty string, so clients never receive a null
            // default value.
            defaultValue = parameter.DefaultValue ?? String.Empty;
            // Copied as it is; a zero or negative length is not checked here.
            maxLength = parameter.MaxLength;
        }


        /// <summary>
        /// String parameter default value.
        /// </summary>
        public String DefaultValue {
            get { return defaultValue; }
        }


        /// <summary>
        /// Maximum input length.
        /// </summary>
        public Int32 MaxLength {
            get { return maxLength; }
        }
    }
}
