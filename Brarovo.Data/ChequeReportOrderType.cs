/*
 * Selects banquet orders, plain orders or both for a cheque report.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("ChequeReportOrderType")]
    public enum ChequeReportOrderType {
        BANQUET,
        PLAIN,
        BOTH,
    }
}
