/*
 * Describes a report parameter tied to one counteragent kind, storing that kind, an instance of
 * the CounteragentsReportParameterKind enum class, beside the name and label from ReportParameter.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("CounteragentsReportParameter")]
    public partial class CounteragentsReportParameter : ReportParameter {

        private CounteragentsReportParameterKind counteragentType;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CounteragentsReportParameter() { /* for RPC */ }

        /// <summary>
        /// The kind is stored as given and can later be replaced through CounteragentType.
        /// </summary>
        public CounteragentsReportParameter(string name, string label, CounteragentsReportParameterKind counteragentType) : base(name, label) {

            this.counteragentType = counteragentType;
        }

        public CounteragentsReportParameterKind CounteragentType {
            get { return counteragentType; }
            set { counteragentType = value; }
        }
    }
}
